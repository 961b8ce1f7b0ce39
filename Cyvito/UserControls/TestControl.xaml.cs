/*
 * Keeps a string Value property and the text of the Entry1 field in step in both directions: a
 * change to Value is written into the field, and the text-change handler writes the field's text
 * back into Value. Each side returns early when the two already match, which ends the round trip
 * after one pass.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestControl : ContentView
    {
        public static BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(string), typeof(TestControl), default(string), BindingMode.TwoWay, propertyChanged: ValueChangedHandler);

        private static void ValueChangedHandler(BindableObject bindable, object oldValue, object newValue)
        {
            TestControl control = bindable as TestControl;

            string newValueStr = (string)newValue;
            // Equal text means the change came from the field itself, and writing it again would
            // raise another text change.
            if (control.Entry1.Text == newValueStr)
            {
                return;
            }
            control.Entry1.Text = newValueStr;
        }

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set
            {
                if (string.Equals(Value, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetValue(ValueProperty, value);
                OnPropertyChanged(nameof(Value));
            }
        }

        public TestControl()
        {
            InitializeComponent();
        }

        private void Entry1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Value == Entry1.Text)
            {
                return;
            }
            Value = Entry1.Text;
        }
    }
}

/*
 * Lets the user enter a phone number as a country dialing code plus a number. The countries bound
 * to CodeList fill a picker with formatted strings in the same order, so a picker index maps
 * straight back to a Country. Choosing one sets CodeValue and shows its code in codeEntry. Tapping
 * or focusing the code entry reveals and focuses the hidden picker, and a choice or loss of focus
 * hides it again. Number text flows both ways through NumberValue, and finishing the number entry
 * raises Completed and then runs CompletedCommand.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Cyvito.ApiModel.Roaming;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneBox : ContentView
    {
        /// <summary>
        /// Raised before CompletedCommand runs, each time the number entry reports completion.
        /// </summary>
        public event EventHandler<EventArgs> Completed;

        public static BindableProperty CompletedCommandProperty =
            BindableProperty.Create(
                propertyName: nameof(CompletedCommand),
                returnType: typeof(Command),
                declaringType: typeof(PhoneBox),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay);

        public Command CompletedCommand
        {
            get { return (Command)GetValue(CompletedCommandProperty); }
            set
            {
                // Skips SetValue and the extra change notification when the same command is
                // assigned again.
                if (Equals(CompletedCommand, value)) return;
                SetValue(CompletedCommandProperty, value);
                OnPropertyChanged(nameof(CompletedCommand));
            }
        }

        public static BindableProperty CodeEntryEnabledProperty =
            BindableProperty.Create(
                propertyName: nameof(CodeEntryEnabled),
                returnType: typeof(bool),
                declaringType: typeof(PhoneBox),
                defaultValue: true,
                defaultBindingMode: BindingMode.TwoWay);

        public bool CodeEntryEnabled
        {
            get { return (bool)GetValue(CodeEntryEnabledProperty); }
            set
            {
                if (CodeEntryEnabled == value) return;
                SetValue(CodeEntryEnabledProperty, value);
                OnPropertyChanged(nameof(CodeEntryEnabled));
            }
        }

        public static BindableProperty CodeListProperty =
            BindableProperty.Create(
                propertyName: nameof(CodeList),
                returnType: typeof(IList<Country>),
                declaringType: typeof(PhoneBox),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: CodeListPropertyChanged);

        public IList<Country> CodeList
        {
            get { return (IList<Country>)GetValue(CodeListProperty); }
            set
            {
                if (Equals(CodeList, value)) return;
                SetValue(CodeListProperty, value);
                OnPropertyChanged(nameof(CodeList));
            }
        }

        /// <summary>
        /// Rebuilds the picker items from the new list. Clearing first means a null list leaves the
        /// picker empty. The item order must match CodeList, because CodePickerSelectedIndexChanged
        /// indexes CodeList with the picker's index.
        /// </summary>
        static void CodeListPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var phoneBox = bindable as PhoneBox;
            phoneBox.codePicker.Items.Clear();

            var list = newValue as IList<Country>;
            if (list == null) return;

            foreach (var item in list)
            {
                phoneBox.codePicker.Items.Add(FormatCountry(item));
            }
        }

        public static BindableProperty CodeValueProperty =
            BindableProperty.Create(
                propertyName: nameof(CodeValue),
                returnType: typeof(Country),
                declaringType: typeof(PhoneBox),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: CodeValuePropertyChanged);

        public Country CodeValue
        {
            get { return (Country)GetValue(CodeValueProperty); }
            set
            {
                if (Equals(CodeValue, value)) return;
                SetValue(CodeValueProperty, value);
                OnPropertyChanged(nameof(CodeValue));
            }
        }

        static void CodeValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var phoneBox = bindable as PhoneBox;
            var value = (Country)newValue;

            // Countries are matched by Id, not by reference. A value missing from CodeList, or set
            // while CodeList is null, is stored but not shown in codeEntry or the picker.
            if (value == null || phoneBox.CodeList == null || !phoneBox.CodeList.Any(x => x.Id == value.Id)) return;

            phoneBox.codeEntry.Text = value.Code;
            // The picker holds strings, so selection works only if FormatCountry yields exactly
            // the text used when the items were filled.
            phoneBox.codePicker.SelectedItem = FormatCountry(value);
        }

        public static BindableProperty NumberValueProperty =
            BindableProperty.Create(
                propertyName: nameof(NumberValue),
                returnType: typeof(string),
                declaringType: typeof(PhoneBox),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: NumberValuePropertyChanged);

        public string NumberValue
        {
            get { return (string)GetValue(NumberValueProperty); }
            set
            {
                if (string.Equals(NumberValue, value)) return;
                SetValue(NumberValueProperty, value);
                OnPropertyChanged(nameof(NumberValue));
            }
        }

        static void NumberValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var phoneBox = bindable as PhoneBox;

            // Writing the entry raises NumberEntryTextChanged, which sets NumberValue back. The
            // string comparison in the setter ends that round trip.
            phoneBox.numberEntry.Text = newValue as string;
        }

        public PhoneBox()
        {
            InitializeComponent();
        }

        async void CodeEntryTapped(object sender, EventArgs e)
        {
            // When code entry is disabled, taps and focus leave the picker hidden.
            if (CodeEntryEnabled == false) return;

            codePicker.IsVisible = true;
            // Waits 100 ms after making the picker visible, so Focus is called on a picker that is
            // already shown.
            await Task.Delay(100);
            codePicker.Focus();
        }

        void CodePickerSelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, for example after CodeList replaces
            // the items, so there is no country to read.
            if (codePicker.SelectedIndex < 0) return;
            codePicker.IsVisible = false;
            // Uses the picker index directly into CodeList, which holds only while both lists keep
            // the same order and length.
            CodeValue = CodeList[codePicker.SelectedIndex];
            codeEntry.Text = CodeValue.Code;
        }

        void NumberEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            NumberValue = numberEntry.Text;
        }

        static string FormatCountry(Country country)
        {
            // A Country with Name "France" and Code "33" becomes "France (+33)"; the stored code
            // carries no plus sign.
            return $"{country.Name} (+{country.Code})";
        }

        void NumberEntryCompleted(object sender, EventArgs e)
        {
            Completed?.Invoke(this, e);

            // The command gets a null parameter and runs only if CanExecute(null) allows it.
            var command = CompletedCommand;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
        void CodePicker_Unfocused(object sender, FocusEventArgs e)
        {
            // Dismissing the picker without a choice hides it and leaves CodeValue unchanged.
            codePicker.IsVisible = false;
        }
        void CodeEntry_Focused(object s, FocusEventArgs e)
        {
            // Focusing the code entry behaves like tapping it, including the CodeEntryEnabled
            // check.
            CodeEntryTapped(s, e);
        }
    }
}

/*
 * Keeps the rating and comment in bindable properties. Tapping a star writes its position into
 * Value, and ValueHandler redraws the stars. Editor input flows into Text, while TextHandler
 * pushes bound text back into the editor. Submit and cancel only forward to the bound commands,
 * and IsSentHandler locks the control whenever IsSent changes.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls
{
    /// <summary>
    /// A rating from 1 to 5 stars with a comment and submit and cancel buttons. Once IsSent is
    /// true the rating and comment are read-only and the buttons are hidden.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Feedback : ContentView
    {
        public Feedback()
        {
            InitializeComponent();

            // Tapping the n-th star sets the rating to n.
            for (var i = 0; i < starsLayout.Children.Count; i++)
            {
                // Every closure shares the loop variable, so each tap captures its own copy.
                // Tapping the third of five stars (i = 2) sets Value to 3.
                var rating = i + 1;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => Value = rating;
                starsLayout.Children[i].GestureRecognizers.Add(tap);
            }
        }

        /// <summary>
        /// Setting the editor's text raises TextChanged, which writes the same string back here. An
        /// unchanged value raises no propertyChanged, so the round trip stops after one pass.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(Feedback), null, BindingMode.TwoWay,
                                    propertyChanged: TextHandler);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// Two-way, so a rating chosen by tapping is written back to the bound source.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(int), typeof(Feedback), 0, BindingMode.TwoWay,
                                    propertyChanged: ValueHandler);

        /// <summary>
        /// The rating, 0 while no star is chosen.
        /// </summary>
        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// The handler runs only on a change, so while IsSent keeps its default false the stars,
        /// editor and buttons stay as the XAML builds them.
        /// </summary>
        public static readonly BindableProperty IsSentProperty =
            BindableProperty.Create(nameof(IsSent), typeof(bool), typeof(Feedback), false,
                                    propertyChanged: IsSentHandler);

        public bool IsSent
        {
            get => (bool)GetValue(IsSentProperty);
            set => SetValue(IsSentProperty, value);
        }

        public static readonly BindableProperty SubmitCommandProperty =
            BindableProperty.Create(nameof(SubmitCommand), typeof(ICommand), typeof(Feedback), null);

        public ICommand SubmitCommand
        {
            get => (ICommand)GetValue(SubmitCommandProperty);
            set => SetValue(SubmitCommandProperty, value);
        }

        public static readonly BindableProperty CancelCommandProperty =
            BindableProperty.Create(nameof(CancelCommand), typeof(ICommand), typeof(Feedback), null);

        public ICommand CancelCommand
        {
            get => (ICommand)GetValue(CancelCommandProperty);
            set => SetValue(CancelCommandProperty, value);
        }

        static void TextHandler(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as Feedback).textEditor.Text = (string)newValue;
        }

        /// <summary>
        /// Fills the first Value stars and empties the rest.
        /// </summary>
        static void ValueHandler(BindableObject bindable, object oldValue, object newValue)
        {
            // Every child of starsLayout must be a CustomLabel, or the cast throws. With five
            // stars and Value 3, stars 0 to 2 become star-f and 3 to 4 become star; 0 or less
            // empties them all, and more than five fills them all.
            var stars = (bindable as Feedback).starsLayout.Children;
            for (var i = 0; i < stars.Count; i++)
            {
                ((CustomLabel)stars[i]).Text = i < (int)newValue ? "star-f" : "star";
            }
        }

        /// <summary>
        /// Setting IsSent back to false enables the stars, makes the editor writable and shows the
        /// buttons again.
        /// </summary>
        static void IsSentHandler(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Feedback;
            view.starsLayout.IsEnabled = !(bool)newValue;
            view.textEditor.IsReadOnly = (bool)newValue;
            view.buttonsGrid.IsVisible = !(bool)newValue;
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            Text = e.NewTextValue;
        }

        /// <summary>
        /// Runs with a null parameter and is skipped when no command is bound or CanExecute returns
        /// false; OnCancelClicked follows the same rule.
        /// </summary>
        void OnSubmitClicked(object sender, EventArgs e)
        {
            ICommand command = SubmitCommand;

            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        void OnCancelClicked(object sender, EventArgs e)
        {
            ICommand command = CancelCommand;

            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }
    }
}

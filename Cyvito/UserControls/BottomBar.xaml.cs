/*
 * A four-slot bottom bar control that highlights one label and reports taps. Each tap handler
 * colours the labels through SetColor, raises its own TappedN event, then runs TappedCommandN when
 * one is set and allows it. The bindable SelectedIndex and ButtonEnabledN properties push changes
 * into Label1 to Label4 through static property-changed callbacks, so the XAML labels must exist
 * before any value changes. A tap recolours the labels directly and does not write SelectedIndex.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomBar : ContentView
    {
        #region Constructor
        public BottomBar()
        {
            // Builds the XAML tree that creates Label1 to Label4, which SetColor and every
            // property-changed callback below reach into.
            InitializeComponent();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Each event is raised with this control as sender and empty EventArgs. It fires after the
        /// labels are recoloured and before the matching command runs.
        /// </summary>
        public event EventHandler<EventArgs> Tapped1;
        public event EventHandler<EventArgs> Tapped2;
        public event EventHandler<EventArgs> Tapped3;
        public event EventHandler<EventArgs> Tapped4;
        /// <summary>
        /// The commands default to null and have no changed callback. With no command bound, a tap
        /// only recolours and raises the event.
        /// </summary>
        public static readonly BindableProperty TappedCommand1Property = BindableProperty.Create("TappedCommand1", typeof(ICommand), typeof(BottomBar), null, BindingMode.TwoWay, null, null);
        public static readonly BindableProperty TappedCommand2Property = BindableProperty.Create("TappedCommand2", typeof(ICommand), typeof(BottomBar), null, BindingMode.TwoWay, null, null);
        public static readonly BindableProperty TappedCommand3Property = BindableProperty.Create("TappedCommand3", typeof(ICommand), typeof(BottomBar), null, BindingMode.TwoWay, null, null);
        public static readonly BindableProperty TappedCommand4Property = BindableProperty.Create("TappedCommand4", typeof(ICommand), typeof(BottomBar), null, BindingMode.TwoWay, null, null);
        /// <summary>
        /// The enabled flags default to true. Xamarin.Forms does not run a property-changed
        /// callback for the default value, so the labels keep their XAML IsEnabled until a binding
        /// or setter changes the flag.
        /// </summary>
        public static readonly BindableProperty ButtonEnabled1Property = BindableProperty.Create("ButtonEnabled1", typeof(bool), typeof(BottomBar), true, BindingMode.TwoWay, propertyChanged: ButtonEnabled1Handler);
        public static readonly BindableProperty ButtonEnabled2Property = BindableProperty.Create("ButtonEnabled2", typeof(bool), typeof(BottomBar), true, BindingMode.TwoWay, propertyChanged: ButtonEnabled2Handler);
        public static readonly BindableProperty ButtonEnabled3Property = BindableProperty.Create("ButtonEnabled3", typeof(bool), typeof(BottomBar), true, BindingMode.TwoWay, propertyChanged: ButtonEnabled3Handler);
        public static readonly BindableProperty ButtonEnabled4Property = BindableProperty.Create("ButtonEnabled4", typeof(bool), typeof(BottomBar), true, BindingMode.TwoWay, propertyChanged: ButtonEnabled4Handler);
        /// <summary>
        /// Defaults to -1, which matches no slot in SetColor. Because the default does not fire the
        /// callback, labels keep their XAML colours until the first real change. Setting 2, for
        /// example, colours Label3 with the theme colour and the other three gray.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex", typeof(int), typeof(BottomBar), -1, BindingMode.TwoWay, propertyChanged: SelectedIndexHandler);
        public ICommand TappedCommand1
        {
            get { return (ICommand)GetValue(TappedCommand1Property); }
            set
            {
                // Skips SetValue and the extra notification when the same command is assigned
                // again. Bindings write through SetValue directly, so this guard only affects code
                // that uses the property setter.
                if (Equals(TappedCommand1, value))
                    return;
                SetValue(TappedCommand1Property, value);
                OnPropertyChanged(nameof(TappedCommand1));
            }
        }
        public ICommand TappedCommand2
        {
            get { return (ICommand)GetValue(TappedCommand2Property); }
            set
            {
                if (Equals(TappedCommand2, value))
                    return;
                SetValue(TappedCommand2Property, value);
                OnPropertyChanged(nameof(TappedCommand2));
            }
        }
        public ICommand TappedCommand3
        {
            get { return (ICommand)GetValue(TappedCommand3Property); }
            set
            {
                if (Equals(TappedCommand3, value))
                    return;
                SetValue(TappedCommand3Property, value);
                OnPropertyChanged(nameof(TappedCommand3));
            }
        }
        public ICommand TappedCommand4
        {
            get { return (ICommand)GetValue(TappedCommand4Property); }
            set
            {
                if (Equals(TappedCommand4, value))
                    return;
                SetValue(TappedCommand4Property, value);
                OnPropertyChanged(nameof(TappedCommand4));
            }
        }
        public bool ButtonEnabled1
        {
            get { return (bool)GetValue(ButtonEnabled1Property); }
            set
            {
                // Same guard as the commands: an unchanged value neither stores nor notifies, and
                // so does not re-run the enabled callback.
                if (ButtonEnabled1 == value) return;
                SetValue(ButtonEnabled1Property, value);
                OnPropertyChanged(nameof(ButtonEnabled1));
            }
        }
        public bool ButtonEnabled2
        {
            get { return (bool)GetValue(ButtonEnabled2Property); }
            set
            {
                if (ButtonEnabled2 == value) return;
                SetValue(ButtonEnabled2Property, value);
                OnPropertyChanged(nameof(ButtonEnabled2));
            }
        }
        public bool ButtonEnabled3
        {
            get { return (bool)GetValue(ButtonEnabled3Property); }
            set
            {
                if (ButtonEnabled3 == value) return;
                SetValue(ButtonEnabled3Property, value);
                OnPropertyChanged(nameof(ButtonEnabled3));
            }
        }
        public bool ButtonEnabled4
        {
            get { return (bool)GetValue(ButtonEnabled4Property); }
            set
            {
                if (ButtonEnabled4 == value) return;
                SetValue(ButtonEnabled4Property, value);
                OnPropertyChanged(nameof(ButtonEnabled4));
            }
        }
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set
            {
                // An unchanged index returns early. A new index stores the value, which runs
                // SelectedIndexHandler and recolours the labels.
                if (SelectedIndex == value) return;
                SetValue(SelectedIndexProperty, value);
                OnPropertyChanged(nameof(SelectedIndex));
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Only the label whose slot equals index (0 to 3) gets ThemeMainColor, and all others turn
        /// gray. Any other value, such as -1 or 4, leaves all four gray. The resource must hold a
        /// Color for the unboxing cast to succeed.
        /// </summary>
        public void SetColor(int index)
        {
            Label1.TextColor = index == 0 ? (Color)Application.Current.Resources["ThemeMainColor"] : Color.Gray;
            Label2.TextColor = index == 1 ? (Color)Application.Current.Resources["ThemeMainColor"] : Color.Gray;
            Label3.TextColor = index == 2 ? (Color)Application.Current.Resources["ThemeMainColor"] : Color.Gray;
            Label4.TextColor = index == 3 ? (Color)Application.Current.Resources["ThemeMainColor"] : Color.Gray;
        }
        /// <summary>
        /// Runs after each stored SelectedIndex change and recolours the labels from the new value.
        /// The old value is ignored.
        /// </summary>
        static void SelectedIndexHandler(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as BottomBar).SetColor((int)newValue);
        }
        /// <summary>
        /// Mirrors ButtonEnabled1 onto Label1.IsEnabled. The control itself stays enabled.
        /// </summary>
        static void ButtonEnabled1Handler(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as BottomBar).Label1.IsEnabled = (bool)newValue;
        }
        /// <summary>
        /// Mirrors ButtonEnabled2 onto Label2.IsEnabled.
        /// </summary>
        static void ButtonEnabled2Handler(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as BottomBar).Label2.IsEnabled = (bool)newValue;
        }
        /// <summary>
        /// Mirrors ButtonEnabled3 onto Label3.IsEnabled.
        /// </summary>
        static void ButtonEnabled3Handler(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as BottomBar).Label3.IsEnabled = (bool)newValue;
        }
        /// <summary>
        /// Mirrors ButtonEnabled4 onto Label4.IsEnabled.
        /// </summary>
        static void ButtonEnabled4Handler(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as BottomBar).Label4.IsEnabled = (bool)newValue;
        }
        /// <summary>
        /// Steps run in this order: highlight the first slot, notify event subscribers, then run
        /// the command. The command is read once into a local, and CanExecute and Execute both get
        /// a null parameter. The command is skipped when CanExecute returns false, but the
        /// highlight and event still happen.
        /// </summary>
        void OnTapped1(object sender, EventArgs e)
        {
            SetColor(0);
            Tapped1?.Invoke(this, new EventArgs());
            var command = TappedCommand1;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        /// <summary>
        /// Same sequence as OnTapped1 for the second slot (index 1).
        /// </summary>
        void OnTapped2(object sender, EventArgs e)
        {
            SetColor(1);
            Tapped2?.Invoke(this, new EventArgs());
            var command = TappedCommand2;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        /// <summary>
        /// Same sequence for the third slot (index 2).
        /// </summary>
        void OnTapped3(object sender, EventArgs e)
        {
            SetColor(2);
            Tapped3?.Invoke(this, new EventArgs());
            var command = TappedCommand3;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        /// <summary>
        /// Same sequence for the fourth slot (index 3).
        /// </summary>
        void OnTapped4(object sender, EventArgs e)
        {
            SetColor(3);
            Tapped4?.Invoke(this, new EventArgs());
            var command = TappedCommand4;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        #endregion
    }
}

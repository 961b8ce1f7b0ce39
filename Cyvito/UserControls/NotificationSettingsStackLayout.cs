/*
 * Builds a vertical list of rows, one for each non-null NoticeRequest, where each row shows the
 * item's name beside a tick box that is checked when NtfPush is 1. Assigning ItemsSource clears
 * all rows and the ItemsCheckBox list, then rebuilds both from the new list. When any box changes,
 * the handler rescans every row, writes the new NtfPush value back into the item and passes each
 * changed item to ItemChangedCommand. The handler relies on ItemsCheckBox holding exactly one box
 * per non-null item, in list order.
 */
using Cyvito.ApiModel.Client;
using System.Collections.Generic;
using System.Linq;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public class NotificationSettingsStackLayout : StackLayout
    {
        public static readonly BindableProperty ItemChangedCommandProperty =
            BindableProperty.Create("ItemChangedCommand", typeof(System.Windows.Input.ICommand), typeof(NotificationSettingsStackLayout),
                propertyChanged: null, defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// Shared by every instance of the control.
        /// </summary>
        static double titleFontSize = 16;
        public System.Windows.Input.ICommand ItemChangedCommand
        {
            get { return (System.Windows.Input.ICommand)this.GetValue(ItemChangedCommandProperty); }
            set
            {
                // Returns early for the same command, so no extra property-change notice is
                // raised.
                if (Equals(ItemChangedCommand, value))
                    return;
                this.SetValue(ItemChangedCommandProperty, value);
                this.OnPropertyChanged(nameof(ItemChangedCommand));
            }
        }

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(List<NoticeRequest>), typeof(NotificationSettingsStackLayout),
                propertyChanged: OnItemsSourceChanged, defaultBindingMode: BindingMode.TwoWay);
        public List<NoticeRequest> ItemsSource
        {
            get { return (List<NoticeRequest>)this.GetValue(ItemsSourceProperty); }
            set
            {
                if (Equals(ItemsSource, value))
                    return;
                this.SetValue(ItemsSourceProperty, value);
                this.OnPropertyChanged(nameof(ItemsSource));
            }
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not NotificationSettingsStackLayout control)
                return;

            // ItemsCheckBox is a public field that outside code could set to null, so it is
            // recreated before use.
            if (control.ItemsCheckBox == null)
                control.ItemsCheckBox = new List<CheckBox>();

            // Boxes are cleared together with the rows so that box indexes start at zero and line
            // up with the new items.
            if ((control.Children?.Count ?? 0) > 0)
            {
                control.Children.Clear();
                control.ItemsCheckBox.Clear();
            }

            // A null list leaves the control empty.
            if (newValue is not List<NoticeRequest> items)
                return;

            foreach (var notice in items)
            {
                // Null items get no row and no box; the handler skips them the same way, which
                // keeps the indexes aligned.
                if (notice == null)
                    continue;

                Grid rowGrid = new Grid();
                rowGrid.Children.AddHorizontal(new Label { Text = notice.Name, FontSize = titleFontSize, TextColor = Color.Black, VerticalOptions = LayoutOptions.Center });
                // Any NtfPush value other than 1 shows as unchecked, and the app resources must
                // contain ThemeMainColor.
                control.ItemsCheckBox.Add(new CheckBox { IsChecked = notice.NtfPush == 1, VerticalOptions = LayoutOptions.Center, Color = (Color)Application.Current.Resources["ThemeMainColor"] });
                // The command captures the control rather than this box, so any change triggers a
                // compare of all rows.
                control.ItemsCheckBox.Last().Behaviors.Add(new EventToCommandBehavior { EventName = "CheckedChanged", Command = new Command(()=> {
                    CheckedChangedHandler(control);
                }) });
                rowGrid.Children.AddHorizontal(control.ItemsCheckBox.Last());
                // Each row is wrapped in its own StackLayout and followed by a Spacer.
                control.Children.Add(new StackLayout{ Children = { rowGrid } });
                control.Children.Add(new Spacer());
            }
        }

        /// <summary>
        /// Every row is rescanned, not just the one that fired. Non-null items are matched to tick boxes
        /// in order, and only rows whose box differs from NtfPush are updated and reported.
        /// </summary>
        private static void CheckedChangedHandler(NotificationSettingsStackLayout control)
        {
            for(int i = 0, boxIndex = 0; i< control.ItemsSource?.Count; i++)
            {
                if (control.ItemsSource[i] == null)
                    continue;
                // For items [A, null, B], A uses box 0 and B uses box 1.
                var box = control.ItemsCheckBox[boxIndex++];
                //if unchanged - no action
                if ((control.ItemsSource[i].NtfPush == 1) == box.IsChecked)
                    continue;
                //if changed - update dataset and call commands
                control.ItemsSource[i].NtfPush = box.IsChecked ? 1 : 0;
                // Runs once per changed item, after NtfPush is updated, so the command receives
                // the new value.
                control.ItemChangedCommand?.Execute(control.ItemsSource[i]);
            }
        }

        /// <summary>
        /// Holds one box per non-null ItemsSource entry, in list order.
        /// </summary>
        public List<CheckBox> ItemsCheckBox = new List<CheckBox>();
    }
}

/*
 * ListView with three bindable options. SelectionCommand runs when an item is picked.
 * SelectionDisabled clears the pick straight after it runs, leaving no row selected. StrechRows
 * splits the allocated height evenly across items. Selection is handled in the ItemSelected
 * handler wired in the constructor, which uses a private flag to tell a real pick from its own
 * reset to null.
 */
using System;
using System.Linq;
using System.Windows.Input;

using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public class CustomListView : ListView
    {
        public static readonly BindableProperty SelectionDisabledProperty = BindableProperty.Create(nameof(SelectionDisabled), typeof(bool), typeof(CustomListView), false, BindingMode.TwoWay);
        /// <summary>
        /// The CLR setters here run only for assignments in code. Bindings call SetValue directly,
        /// so the equality check and the extra notification apply to code only.
        /// </summary>
        public bool SelectionDisabled
        {
            get { return (bool)GetValue(SelectionDisabledProperty); }
            set
            {
                if (this.SelectionDisabled != value)
                {
                    this.SetValue(SelectionDisabledProperty, value);
                    OnPropertyChanged(nameof(SelectionDisabled));
                }
            }
        }

        public static readonly BindableProperty SelectionCommandProperty = BindableProperty.Create(nameof(SelectionCommand), typeof(ICommand), typeof(CustomListView), null, BindingMode.TwoWay);
        public ICommand SelectionCommand
        {
            get { return (ICommand)GetValue(SelectionCommandProperty); }
            set
            {
                if (!object.Equals(this.SelectionCommand, value))
                {
                    this.SetValue(SelectionCommandProperty, value);
                    OnPropertyChanged(nameof(SelectionCommand));
                }
            }
        }

        public static readonly BindableProperty StrechRowsProperty = BindableProperty.Create(nameof(StrechRows), typeof(bool), typeof(CustomListView), false, BindingMode.TwoWay);
        public bool StrechRows
        {
            get { return (bool)GetValue(StrechRowsProperty); }
            set
            {
                if (this.StrechRows != value)
                {
                    this.SetValue(StrechRowsProperty, value);
                    OnPropertyChanged(nameof(StrechRows));
                }
            }
        }

        public CustomListView()
        {
            this.ItemSelected += CustomListView_ItemSelected;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // This applies only to fixed-height rows with a non-null source. The source is fully
            // enumerated on every size allocation to count its items.
            if (this.StrechRows && !this.HasUnevenRows && this.ItemsSource != null)
            {
                int itemCount = this.ItemsSource.Cast<object>().Count();
                if (itemCount > 0)
                {
                    // For example, a height of 300 with 7 items gives 42.857, which
                    // Convert.ToInt32 rounds to 43. An empty source leaves RowHeight unchanged.
                    this.RowHeight = Convert.ToInt32(height / itemCount);
                }
            }
            base.OnSizeAllocated(width, height);
        }
        /// <summary>
        /// Set just before SelectedItem is cleared, so the ItemSelected event that the reset raises
        /// skips the command and only clears this flag again.
        /// </summary>
        bool _unselecting;
        void CustomListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!this._unselecting)
            {
                // The command receives the newly selected item and runs only if CanExecute allows
                // it.
                if (this.SelectionCommand != null && this.SelectionCommand.CanExecute(this.SelectedItem))
                {
                    this.SelectionCommand.Execute(this.SelectedItem);
                }

                if (this.SelectionDisabled)
                {
                    this._unselecting = true;
                    this.SelectedItem = null;
                }
            }
            else
            {
                this._unselecting = false;
            }
        }
    }
}

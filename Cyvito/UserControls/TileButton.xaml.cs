/*
 * Exposes Icon and Label as pass-through properties over the TileIcon image and TileLabel text
 * from the XAML layout, so reads and writes go straight to those elements with no separate stored
 * state.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls
{
    public partial class TileButton : ContentView
    {
        public TileButton()
        {
            InitializeComponent();
        }

        public ImageSource Icon
        {
            get { return TileIcon.Source; }
            set
            {
                if (Equals(Icon, value))
                {
                    return;
                }

                TileIcon.Source = value;
                OnPropertyChanged(nameof(Icon));
            }
        }

        public string Label
        {
            get { return TileLabel.Text; }
            set
            {
                // Ordinal comparison, so texts differing only by case count as a change.
                if (string.Equals(Label, value, StringComparison.Ordinal))
                {
                    return;
                }

                TileLabel.Text = value;
                OnPropertyChanged(nameof(Label));
            }
        }
    }
}

/*
 * Shows a popup whose error text is toggled by colour: the click handler turns ErrorMessage red
 * when NameOfKey is empty, and the text-changed handler hides it again by making it transparent.
 */
using Cyvito.Extensions;
using Cyvito.MarkupExtensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Cyvito.Pages.Abstract;
using Xamarin.CommunityToolkit.UI.Views;

namespace Cyvito.Pages.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Models.Auth]
    public partial class NFCReadingPopup : CustomPopup
    {
        public NFCReadingPopup()
        {
            InitializeComponent();
        }
        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            // A non-empty name leaves the colour as it is, and the handler does nothing else.
            if (string.IsNullOrEmpty(NameOfKey.Text))
                ErrorMessage.TextColor = Color.Red;
        }

        void Entry_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            ErrorMessage.TextColor = Color.Transparent;
        }
    }
}

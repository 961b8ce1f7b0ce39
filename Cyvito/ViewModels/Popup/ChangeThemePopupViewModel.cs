/*
 * Lists every Theme enum value with a localized display name and lets the user pick one to apply.
 * Init fills Themes from resource strings named "ThemeName_" plus the enum member name, then
 * preselects the theme stored in settings. SaveHandler sets the chosen theme, rebuilds the main
 * menu, pops the navigation stack and dismisses the popup, in that order.
 */
using Cyvito.Models;
using Cyvito.ViewModels.Abstract;
using System;
using System.Linq;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Cyvito.ViewModels.Popup
{
    public class ChangeThemePopupViewModel : PopupViewModel
    {
        /// <summary>
        /// Base name that ResourceManager uses to find the embedded resources; it must match that
        /// resource's full name.
        /// </summary>
        private const string ResourceId = "Cyvito.Resources.LocalizationString";
        ObservableCollection<KeyValuePair<Theme, string>> themes = new ObservableCollection<KeyValuePair<Theme, string>>();
        KeyValuePair<Theme, string> selectedTheme;
        public ICommand SaveCommand { get; }

        public ChangeThemePopupViewModel() { SaveCommand = new Command(async () => await SaveHandler()); }

        public ObservableCollection<KeyValuePair<Theme, string>> Themes
        {
            get { return themes; }
            set
            {
                if (Equals(Themes, value))
                    return;

                themes = value;
                OnPropertyChanged(nameof(Themes));
            }
        }
        public KeyValuePair<Theme, string> SelectedTheme
        {
            get { return selectedTheme; }
            set
            {
                // The default KeyValuePair comparison checks both the theme and its display name.
                if (EqualityComparer<KeyValuePair<Theme, string>>.Default.Equals(SelectedTheme, value))
                    return;

                selectedTheme = value;
                OnPropertyChanged(nameof(SelectedTheme));
            }
        }


        public override async Task<bool> Init()
        {
            if (!await base.Init())
            {
                Dismiss(null);
                return false;
            }

            // Enum.GetValues returns the members sorted by their underlying values, which sets the
            // list order.
            List<Theme> values = Enum.GetValues(typeof(Theme)).Cast<Theme>().ToList();
            var resourceManager = new ResourceManager(ResourceId, typeof(ChangeThemePopupViewModel).GetTypeInfo().Assembly);

            foreach (var theme in values)
            {
                // For a member named Dark the key would be "ThemeName_Dark"; if the key is
                // missing, GetString returns null and the entry has no display name.
                var themeName = resourceManager.GetString(string.Format("ThemeName_{0}", theme), CultureInfo.CurrentCulture);
                // Adds to the existing collection rather than replacing it, so each call to Init
                // appends another full set of entries.
                Themes.Add(new KeyValuePair<Theme, string>(theme, themeName));
            }
            OnPropertyChanged(nameof(Themes));

            // Built from the same lookup as the list entries, so it equals the matching entry in
            // Themes when key and name are compared together.
            SelectedTheme = new KeyValuePair<Theme, string>(App.Settings.CurrentTheme, resourceManager.GetString(string.Format("ThemeName_{0}", App.Settings.CurrentTheme), CultureInfo.CurrentCulture));
            // The setter already raises this when the value changes; this call raises it even when
            // the value is unchanged.
            OnPropertyChanged(nameof(SelectedTheme));

            return true;
        }

        async Task SaveHandler()
        {
            // The theme is set before the menu is rebuilt with true, then the page is popped and
            // the popup dismissed.
            App.SetCurrentTheme(SelectedTheme.Key);
            await App.Nav.InitMainMenu(true);
            await App.Nav.PopAsync();
            Dismiss(null);
        }
    }
}

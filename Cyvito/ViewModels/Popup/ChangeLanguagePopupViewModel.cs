/*
 * Lets the user pick the app language in a popup. Init asks the roaming service which languages it
 * supports and keeps only the entries of Constants.AppLangs whose codes match, ignoring case and
 * preserving the AppLangs order. It then preselects the language matching the current UI culture,
 * or the first one if none matches. Picking a language updates the private Culture. SaveHandler
 * applies that culture through CultureHelper, refreshes the home region's display name, rebuilds
 * the main menu, and closes both the underlying page and the popup.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using Cyvito.ViewModels.Abstract;
using Cyvito.Helpers;
using Cyvito.ApiModel.Roaming;

namespace Cyvito.ViewModels.Popup
{
    public class ChangeLanguagePopupViewModel : PopupViewModel
    {
        // PROPERTIES
        
        private ObservableCollection<Language> _languages = new ObservableCollection<Language>();
        private Language _selectedLanguage;
        /// <summary>
        /// Defaults to the app's saved culture, so saving without changing the selection reapplies
        /// that culture.
        /// </summary>
        private CultureInfo _culture = App.Settings.CurrentCulture;


        public ICommand SaveCommand { get; }
        public ObservableCollection<Language> Languages 
        { 
            get
            {
                return _languages;
            }

            set
            {
                if (Equals(Languages, value))
                    return;

                _languages = value;
                OnPropertyChanged(nameof(Languages));
            }
        }
        private CultureInfo Culture
        {
            get
            {
                return _culture;
            }

            set
            {
                if (Equals(Culture, value))
                    return;

                _culture = value;
                OnPropertyChanged(nameof(Culture));
            }
        }
        public Language SelectedLanguage
        {
            get
            {
                return _selectedLanguage;
            }

            set
            {
                // Changes are accepted only after a language has been preselected. While
                // _selectedLanguage is null every assignment is ignored, which is why Init writes
                // the field directly.
                if (_selectedLanguage != value && _selectedLanguage != null)
                {
                    SetProperty(ref _selectedLanguage, value);
                    // Reads the field after SetProperty has stored the new value, so the culture
                    // is built from the newly chosen language's code.
                    Culture = new CultureInfo(_selectedLanguage.Code);
                }                   
            }
        }



        // CONSTRUCTOR

        public ChangeLanguagePopupViewModel() : base()
        {

            SaveCommand = new Command(
                execute: async () => await SaveHandler()
                );
        }


        // INIT

        public override async Task<bool> Init()
        {
            if (!(await base.Init()))
            {
                Dismiss(null);
                return false;
            }

            return await ExecuteBackgroundActionAsync(async () =>
            {

                var roamingLanguges = await App.RoamingService.ListLanguages();

                foreach (var item in Constants.AppLangs)
                {
                    if (roamingLanguges.FirstOrDefault(lang => lang.Code.ToUpper() == item.Code.ToUpper()) != null)
                    {
                        Languages.Add(item);
                    }
                }
                OnPropertyChanged(nameof(Languages));

                var currentLanguage = Languages.FirstOrDefault(lang => lang.Code.ToLower() == System.Globalization.CultureInfo.CurrentUICulture.Name.ToLower());

                // Writing the field bypasses the setter's null guard, and the notification below
                // then updates the bound picker.
                _selectedLanguage = currentLanguage ?? Languages[0];

                OnPropertyChanged(nameof(SelectedLanguage));
            }, () => Dismiss(null), true);
        }



        // UPDATE
        
        private async Task SaveHandler()
        {
            await ExecuteBackgroundActionAsync(async () =>
            {
                await CultureHelper.SetCurrentCultureAsync(Culture);

                var regionList = await App.RoamingService.GetRegionList();
                // Recomputes the region name under the new culture by matching the home region id;
                // the name becomes null if no region matches.
                App.Auth.RoamingData.CurRegionName =
                    regionList.Where(x => x.RgnId == App.Auth.RoamingData.HomeReg)
                              .Select(x => x.Name).FirstOrDefault();
            });

            await App.Nav.InitMainMenu(true);
            await App.Nav.PopAsync();
            Dismiss(null);
        }

    }
}

/*
 * Backs a tutorial carousel by exposing two labels filled with the current app's title, a bindable
 * selected slide index, and commands to step forward, leave the page, or log which slide is
 * showing. NextCommand changes the index, the setter raises change notification to the bound view,
 * and ItemAppearingCommand reads that same index to pick the page name it sends to the log.
 */
using System;
using System.Collections.Generic;
using Cyvito.Resources;
using Cyvito.Services;
using Cyvito.ViewModels.Abstract;

using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
    public class TutorialNewPageViewModel : PageViewModel
    {
        /// <summary>
        /// Both labels are formatted once in the constructor; if no current app is set, the null
        /// title is passed to string.Format, which renders it as an empty string.
        /// </summary>
        public string Tutorial_1_2_Label { get; }
        public string Tutorial_7_2_Label { get; }
        
        /// <summary>
        /// The backing field starts at 0, which is the first slide.
        /// </summary>
        private int carouselViewSelectedIndex;
        public int CarouselViewSelectedIndex
        {
            get => carouselViewSelectedIndex;
            set
            {
                // Returning early on an equal value keeps bindings from getting a change
                // notification when the carousel reports the index it already shows.
                if (carouselViewSelectedIndex == value)
                {
                    return;
                }

                carouselViewSelectedIndex = value;
                OnPropertyChanged(nameof(CarouselViewSelectedIndex));
            }
        }

        public Command ItemAppearingCommand { get; }
        public Command SkipCommand { get; }
        public Command NextCommand { get; }

        public TutorialNewPageViewModel()
        {
            Tutorial_1_2_Label = string.Format(LocalizationString.Tutorial_1_2, App.CurrentMobileApp?.Title);
            Tutorial_7_2_Label = string.Format(LocalizationString.Tutorial_7_2, App.CurrentMobileApp?.Title);
            ItemAppearingCommand = new Command(ItemAppearingCommandHandler);
            // Skip pops the tutorial off the navigation stack instead of stepping through the
            // remaining slides.
            SkipCommand = new Command(async () => await App.Nav.PopAsync());
            // Next adds one to the index, and the property setter then notifies the bound view to
            // move to the following slide.
            NextCommand = new Command(() => CarouselViewSelectedIndex++);
        }

        private void ItemAppearingCommandHandler()
        {
            // Index n maps to the event name TutorialPage(n+1), so index 0 logs TutorialPage1 and
            // index 6 logs TutorialPage7. Any other index matches no case and logs nothing.
            switch (CarouselViewSelectedIndex)
            {
                case 0:
                    App.Log.LogEvent(
                        LogEvent.Page, 
                        new Dictionary<string, string>() { { "name", "TutorialPage1" } }, 
                        nameof(ItemAppearingCommandHandler));
                    break;
                case 1:
                    App.Log.LogEvent(
                        LogEvent.Page, 
                        new Dictionary<string, string>() { { "name", "TutorialPage2" } }, 
                        nameof(ItemAppearingCommandHandler));
                    break;
                case 2:
                    App.Log.LogEvent(
                        LogEvent.Page, 
                        new Dictionary<string, string>() { { "name", "TutorialPage3" } }, 
                        nameof(ItemAppearingCommandHandler));
                    break;
                case 3:
                    App.Log.LogEvent(
                        LogEvent.Page, 
                        new Dictionary<string, string>() { { "name", "TutorialPage4" } }, 
                        nameof(ItemAppearingCommandHandler));
                    break;
                case 4:
                    App.Log.LogEvent(
                        LogEvent.Page, 
                        new Dictionary<string, string>() { { "name", "TutorialPage5" } }, 
                        nameof(ItemAppearingCommandHandler));
                    break;
                case 5:
                    App.Log.LogEvent(
                        LogEvent.Page, 
                        new Dictionary<string, string>() { { "name", "TutorialPage6" } }, 
                        nameof(ItemAppearingCommandHandler));
                    break;
                case 6:
                    App.Log.LogEvent(
                        LogEvent.Page, 
                        new Dictionary<string, string>() { { "name", "TutorialPage7" } }, 
                        nameof(ItemAppearingCommandHandler));
                    break;
            }
        }
    }
}

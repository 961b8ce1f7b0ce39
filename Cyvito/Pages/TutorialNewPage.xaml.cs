using Newtonsoft.Json.Converters;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Cyvito.Pages.Abstract;
using Cyvito.ViewModels;
using Plugin.PayCards;
using Cyvito;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TutorialNewPage : Cyvito.Pages.Abstract.MainTemplatePage
    {
        /// <summary>
        /// Page whose markup comes from the paired XAML file, compiled ahead of time because of the
        /// XamlCompilation attribute; the base class supplies the shared main page template.
        /// </summary>
        public TutorialNewPage() 
        {
            // Must run first in the constructor, since it builds the XAML-declared views and named
            // fields that any later code would use.
            InitializeComponent();
        }        

        /// <summary>
        /// The slides are the carousel's items, outside the page's tree, so they are given the
        /// page's view model here for their bindings.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (View slide in slidesCarousel.ItemsSource)
            {
                slide.BindingContext = BindingContext;
            }
        }
    }
}

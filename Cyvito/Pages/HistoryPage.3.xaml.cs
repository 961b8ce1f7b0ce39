using System;
using Cyvito.Models;
using Cyvito.Pages.Abstract;
using Cyvito.Pages.Abstract.ReturnedPage;
using Cyvito.Services;
using Cyvito.ViewModels;
using Cyvito.ViewModels.Abstract.ViewModel;
using Cyvito.ViewModels.ComponentModel;
using Cyvito.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    /// <summary>
    /// Page to view the History of visits of the current client
    /// </summary>
    public partial class HistoryPage : MainTemplatePage
    {
        /// <summary>
        /// Initialize the new instance of the class <see cref="HistoryPage"/>
        /// </summary>
        /// <param name="viewModelFactory">The service is used to create ViewModels for pages</param>
        /// <param name="serviceProvider">The service provider is used to get a service of type <see cref="ISelectRestaurantViewModel"/> to create instance of the component <see cref="RestaurantInfo"/></param>
        /// <param name="returnedPageFactory">The service is used to create instance of the ReturnedPage in a server calling failure case with loading icon</param>
        /// <param name="localizationService">The service is used to get a message to display the ReturnedPage in a failure case</param>
        /// <param name="logger">The service is used to get a logger</param>
        public HistoryPage(IViewModelFactory viewModelFactory,
                           IServiceProvider serviceProvider,
                           IReturnedPageFactory returnedPageFactory,
                           ILocalizationService localizationService,
                           ILogger logger)
            : base(viewModelFactory, serviceProvider, returnedPageFactory, localizationService, logger)
        {
            // Builds the layout declared in the page markup, so without this call the page shows
            // no content. It runs after the base constructor, so the services have already been
            // passed to the shared main template when the markup is built. Because the markup is
            // compiled, markup errors show up at build time rather than here.
            InitializeComponent();
        }
    }
}

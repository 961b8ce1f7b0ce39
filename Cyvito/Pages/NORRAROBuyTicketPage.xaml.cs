/*
 * The constructor builds the XAML-declared views, then gives the page's named lists and carousel
 * their item templates. Some templates come from factory methods in the page's other parts, some
 * from cell objects' CreateCell methods, and the cart list gets a template selector.
 */
using Cyvito.Models;
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#pragma warning disable RCS1018

namespace Cyvito.Pages
{
    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NORRAROBuyTicketPage : Abstract.MainTemplatePage
    {
        public NORRAROBuyTicketPage()
        {
            // Must run first, since the lists assigned below are fields it fills.
            InitializeComponent();

            // Item templates come from the factories in the page's other parts.
            stepCarousel.ItemTemplate = CreateStepTemplate();
            serviceList.ItemTemplate = new DataTemplate(new NameCell().CreateCell);
            lineList.ItemTemplate = new DataTemplate(new LineCell().CreateCell);
            // The grouped list needs two templates, one for group headers and one for the items in
            // each group.
            tariffRouteList.GroupHeaderTemplate = new DataTemplate(new GroupHeaderCell().CreateCell);
            tariffRouteList.ItemTemplate = new DataTemplate(new NameCell().CreateCell);
            originList.ItemTemplate = CreateStoreTemplate();
            // Same store row as CreateStoreTemplate builds, passed here as a bare factory.
            destinationList.ItemTemplate = new DataTemplate(CreateStoreCell);
            fareList.ItemTemplate = CreateTicketPriceTemplate();
            paymentMethodList.ItemTemplate = CreateIconNameCellTemplate();
            // Seven entries wrap factories and five come from template methods; either way each
            // cart item gets a fresh ticket view.
            cartList.ItemTemplate = new TicketDataTemplateSelector
            {
                Ticket10 = new DataTemplate(CreateTicket10),
                Ticket11 = new DataTemplate(CreateTicket11),
                Ticket12 = new DataTemplate(CreateTicket12),
                Ticket14 = new DataTemplate(CreateTicket14),
                Ticket110 = new DataTemplate(CreateTicket110),
                Ticket111 = new DataTemplate(CreateTicket111),
                Ticket112 = new DataTemplate(CreateTicket112),
                Ticket21 = CreateTicket21Template(),
                Ticket31 = CreateTicket31Template(),
                Ticket41 = CreateTicket41Template(),
                Ticket51 = CreateTicket51Template(),
                Ticket61 = CreateTicket61Template()
            };
        }
    }
}

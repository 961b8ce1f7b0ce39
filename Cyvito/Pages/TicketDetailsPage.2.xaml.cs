using Cyvito.Common;
using Cyvito.Models;
using Cyvito.Pages.Abstract;
using Cyvito.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    public partial class TicketDetailsPage : MainTemplatePage
    {
    }
}

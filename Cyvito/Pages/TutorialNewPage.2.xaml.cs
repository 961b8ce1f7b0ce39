using Cyvito.Pages.Abstract;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    public partial class TutorialNewPage : MainTemplatePage
    {
    }
}

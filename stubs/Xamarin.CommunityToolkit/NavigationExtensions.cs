// Stands in for Xamarin.CommunityToolkit's NavigationExtensions.
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class NavigationExtensions
    {
        /// <summary>Hands the popup to the platform; completes with the result it is dismissed with.</summary>
        public static Task<T> ShowPopupAsync<T>(this INavigation navigation, Popup<T> popup) => popup.Show();
    }
}

/*
 * Code-behind for a page derived from MainTemplatePage; its constructor only loads the compiled
 * XAML layout.
 */
using Cyvito.Models;
using Cyvito.Pages.Abstract;
using Cyvito.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
	[Auth]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UserProfilePage : MainTemplatePage
	{
		public UserProfilePage()
		{
			InitializeComponent();
		}
	}
}

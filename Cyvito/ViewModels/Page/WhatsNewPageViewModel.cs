/*
 * Shows fixed release notes as HTML in a web view, choosing the Russian text when App.Lang is "ru"
 * and the English text otherwise. The source is built once in the constructor and does not change
 * with later language changes.
 */
using Cyvito.ViewModels.Abstract;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
	public class WhatsNewPageViewModel : PageViewModel
	{
		HtmlWebViewSource _whatsNewSource;
		public HtmlWebViewSource WhatsNewSource { get => _whatsNewSource; set { if (Equals(_whatsNewSource, value)) return; _whatsNewSource = value; OnPropertyChanged(); } }
		/// <summary>
		/// Both strings list the same sections in the same order, so a new entry has to be added to
		/// each.
		/// </summary>
		private readonly string textRu = "<html><head>\r\n  <title>Что нового</title>\r\n</head>\r\n<body>\r\n<h2>2.3.59</h2>\r\n<p>Страница уведомлений, улучшен интерфейс</p>\r\n<h2>2.3.58</h2>\r\n<p>Улучшен интерфейс</p>\r\n<h2>2.3.28</h2>\r\n<p>Привязка через NFC карт 'Тройка', 'Золотая корона', 'Стрелка', 'Подорожник'</p>\r\n<h2>2.2.63</h2>\r\n<p>Многочисленные изменения в дизайне (главная страница, страницы билета, истории и другие)</p>\r\n</body></html>";
		private readonly string textEn = "<html><head>\r\n  <title>What's new</title>\r\n</head>\r\n<body>\r\n<h2>2.3.59</h2>\r\n<p>Notifications page, usability improved</p>\r\n<h2>2.3.58</h2>\r\n<p>Usability improved</p>\r\n<h2>2.3.28</h2>\r\n<p>NFC binding: 'Тройка', 'Золотая корона', 'Стрелка', 'Подорожник'</p>\r\n<h2>2.2.63</h2>\r\n<p>Numerous UI fixes: (main page, ticket, history and other pages)</p>\r\n</body></html>";

		public WhatsNewPageViewModel()
		{
			PageTitle = Resources.LocalizationString.WhatsNewPage_Title;
			// Any App.Lang value other than exactly "ru", including null, gets the English HTML.
			WhatsNewSource = new HtmlWebViewSource()
			{
				Html = (App.Lang == "ru") ? textRu : textEn
			};
		}

		/// <summary>
		/// Adds no loading of its own; the result is just whether base initialisation succeeded.
		/// </summary>
		public override async Task<bool> Init()
		{
			if (!await base.Init()) return false;
			return true;
		}
	}
}

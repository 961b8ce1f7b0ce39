/*
 * View model that builds four navigation commands, each pushing a different page model through
 * CoreMethods, and exposes two visibility flags for the profile screen.
 */
using System;
using System.Windows.Input;
using Cyvito.Models;
using Xamarin.Forms;

namespace Cyvito.ViewModels
{
	public class UserProfilePageViewModel : TemplatePageViewModel
	{
		public UserProfilePageViewModel()
		{
			BalanceCommand = new Command(async () =>
			{
				await CoreMethods.PushPageModel<BalancePageViewModel>();
			});

			PersonalDataCommand = new Command(async () =>
			{
				await CoreMethods.PushPageModel<PersonalDataPageViewModel>();
			});

			ConsessionCommand = new Command(async () =>
			{
				await CoreMethods.PushPageModel<ConcessionsProfilePageViewModel>();
			});

			NotificationsCommand = new Command(async () =>
			{
				await CoreMethods.PushPageModel<NotificationsPageViewModel>();
			});

			// The notifications entry starts hidden; its setter is public, so other code can
			// change it later.
			IsNotificationsVisible = false;
		}

		public ICommand PersonalDataCommand { get; }
		public ICommand BalanceCommand { get; }
		/// <summary>
		/// Evaluates to false when no current user data is loaded, and is recomputed on every read.
		/// </summary>
		public bool IsConcessionsVisible => (Settings.CurrentUserData?.IsConcessionInformationValid ?? false);
		public ICommand NotificationsCommand { get; }
		public bool IsNotificationsVisible { get; set; }
		public ICommand ConsessionCommand { get; }
	}
}

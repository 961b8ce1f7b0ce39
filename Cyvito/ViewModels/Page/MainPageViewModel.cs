/*
 * Backs the start page with two visibility flags and two commands that navigate to the register
 * and login pages. Both flags start true and raise a change notification only when their value
 * actually changes. The page title is taken from the current mobile app when one exists, and is
 * otherwise left null.
 */
namespace Cyvito.ViewModels.Page
{
    using System;
    using System.Windows.Input;
    using Xamarin.Forms;

    public class MainPageViewModel : Abstract.PageViewModel
    {
        private bool isRegisterVisible = true;
        private bool isLoginVisible = true;

        public MainPageViewModel()
        {
            this.PageTitle = App.CurrentMobileApp?.Title;
            this.BottomMenuSelectedIndex = -1;
        }

        public bool IsRegisterVisible
        {
            get
            {
                return this.isRegisterVisible;
            }

            set
            {
                if (this.isRegisterVisible == value)
                {
                    return;
                }

                this.isRegisterVisible = value;
                this.OnPropertyChanged(nameof(this.IsRegisterVisible));
            }
        }

        public bool IsLoginVisible
        {
            get
            {
                return this.isLoginVisible;
            }

            set
            {
                if (this.isLoginVisible == value)
                {
                    return;
                }

                this.isLoginVisible = value;
                this.OnPropertyChanged(nameof(this.IsLoginVisible));
            }
        }

        /// <summary>
        /// Each read of this property builds a new Command, so two reads return two distinct
        /// instances; LoginCommand behaves the same way.
        /// </summary>
        public ICommand RegisterCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await App.Nav.GoToRegisterPage();
                });
            }
        }

        public ICommand LoginCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await App.Nav.GoToLoginPage();
                });
            }
        }
    }
}

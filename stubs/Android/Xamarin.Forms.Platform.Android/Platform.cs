// Stand-in for the renderers of Xamarin.Forms.Platform.Android, on a headless host: it does a
// renderer's part and no more. After each action of the main-thread loop it sends Disappearing
// to the pages that left the screen and Appearing to those that came on it (the main page, its
// flyout and detail, the current page of each navigation page, or the top modal page instead),
// and raises CurrentPageChanged for the page now on top. Toolkit popups come through BasePopup's
// PlatformShow/PlatformDismiss hooks: shown over the current page, opened, and on top until
// dismissed.
// Alerts, action sheets and prompts are printed, kept in Dialogs, and answered from Answers
// (the text of the button to press, or of the prompt's entry); with no answer queued they are
// cancelled.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class Platform
    {
        public static readonly ConcurrentQueue<string> Answers = new ConcurrentQueue<string>();

        public static readonly List<string> Dialogs = new List<string>();

        readonly Application application;
        readonly Looper looper;
        readonly List<BasePopup> popups = new List<BasePopup>();
        List<Page> shown = new List<Page>();

        internal Platform(Application application)
        {
            this.application = application;
            looper = Looper.MyLooper();
            looper.Dispatched += Update;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, args) => OnAlert(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (_, args) => OnActionSheet(args));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (_, args) => OnPrompt(args));
            BasePopup.PlatformShow = popup => looper.Post(() => Show(popup));
            BasePopup.PlatformDismiss = popup => looper.Post(() => popups.Remove(popup));
            current = this;
        }

        // Raised on the main thread with the page (or popup) that is now on top.
        public static event Action<VisualElement> CurrentPageChanged;

        static Platform current;

        VisualElement currentPage;

        Page Root => application.MainPage?.Navigation.ModalStack.LastOrDefault() ?? application.MainPage;

        void Update()
        {
            var root = Root;
            var visible = new List<Page>();
            Collect(root, visible);
            foreach (var page in Enumerable.Reverse(shown).Except(visible))
            {
                page.SendDisappearing();
                page.IsPlatformEnabled = false;
            }
            foreach (var page in visible.Except(shown))
            {
                page.IsPlatformEnabled = true;
                page.SendAppearing();
            }
            shown = visible;
            WebViewRenderer.Update(visible, looper);
            var top = (VisualElement)popups.LastOrDefault() ?? Leaf(root);
            if (top != currentPage)
            {
                currentPage = top;
                CurrentPageChanged?.Invoke(top);
            }
        }

        // A popup belongs to the page it shows over, as a dialog to its activity.
        void Show(BasePopup popup)
        {
            popup.Parent = Leaf(Root);
            popups.Add(popup);
            popup.OnOpened();
        }

        static void Collect(Page page, List<Page> pages)
        {
            if (page == null)
                return;
            pages.Add(page);
            if (page is FlyoutPage flyoutPage)
            {
                Collect(flyoutPage.Flyout, pages);
                Collect(flyoutPage.Detail, pages);
            }
            else if (page is IPageContainer<Page> container)
                Collect(container.CurrentPage, pages);
        }

        static Page Leaf(Page page) =>
            page is FlyoutPage flyoutPage ? Leaf(flyoutPage.Detail)
            : page is IPageContainer<Page> container && container.CurrentPage != null ? Leaf(container.CurrentPage)
            : page;

        void OnAlert(AlertArguments args)
        {
            if (current != this)
                return;
            var answer = Answer($"alert: {args.Title}: {args.Message} [{args.Accept}/{args.Cancel}]");
            looper.Post(() => args.SetResult(answer != null && answer == args.Accept));
        }

        void OnActionSheet(ActionSheetArguments args)
        {
            if (current != this)
                return;
            var answer = Answer($"action sheet: {args.Title} [{string.Join("/", args.Buttons)}] [{args.Destruction}/{args.Cancel}]");
            looper.Post(() => args.SetResult(answer ?? args.Cancel));
        }

        void OnPrompt(PromptArguments args)
        {
            if (current != this)
                return;
            var answer = Answer($"prompt: {args.Title}: {args.Message} [{args.Accept}/{args.Cancel}]");
            looper.Post(() => args.SetResult(answer));
        }

        static string Answer(string dialog)
        {
            Answers.TryDequeue(out var answer);
            var line = $"{dialog} -> {answer ?? "cancel"}";
            Console.WriteLine(line);
            lock (Dialogs)
                Dialogs.Add(line);
            return answer;
        }
    }
}

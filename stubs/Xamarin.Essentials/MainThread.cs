// Stand-in for Xamarin.Essentials.MainThread: runs on the app's main-thread loop through
// Xamarin.Forms' Device (the headless platform of stubs/Android); code already on it runs at once.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static bool IsMainThread => !Device.IsInvokeRequired;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
                action();
            else
                Device.BeginInvokeOnMainThread(action);
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            if (!IsMainThread)
                return Device.InvokeOnMainThreadAsync(action);
            action();
            return Task.CompletedTask;
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func) =>
            IsMainThread ? Task.FromResult(func()) : Device.InvokeOnMainThreadAsync(func);

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) =>
            IsMainThread ? funcTask() : Device.InvokeOnMainThreadAsync(funcTask);

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask) =>
            IsMainThread ? funcTask() : Device.InvokeOnMainThreadAsync(funcTask);
    }
}

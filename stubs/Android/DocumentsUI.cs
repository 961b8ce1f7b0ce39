// Stand-in for Android's document picker (DocumentsUI), the app that answers ACTION_GET_CONTENT,
// also when asked through a chooser: the user picks the file a test gave it in PickedFile, which
// goes back to the activity that asked as a file:// URI; with none given, the user backs out
// (Result.Canceled).
using Android.Content;

namespace Android.App
{
    public static class DocumentsUI
    {
        // The file the user picks next (used once).
        public static string PickedFile { get; set; }

        // Whether the picker answers this intent, and with what.
        internal static bool Answers(Intent intent, out Result result, out Intent data)
        {
            var target = intent.Action == Intent.ActionChooser ? intent.Extras?.Get(Intent.ExtraIntent) as Intent : intent;
            result = Result.Canceled;
            data = null;
            if (target?.Action != Intent.ActionGetContent)
                return false;
            if (PickedFile != null)
            {
                result = Result.Ok;
                data = new Intent { Data = Android.Net.Uri.Parse(new System.Uri(System.IO.Path.GetFullPath(PickedFile)).AbsoluteUri) };
                PickedFile = null;
            }
            return true;
        }
    }
}

/*
 * Sends the Cards library's log messages to Android's debug log under the ReaderLogger tag,
 * prefixed with their level.
 */
using Android.Util;
using Cyvito.Cards;

namespace Cyvito.Droid.Services.Nfc
{
    public class ReaderLogger : ILogger
    {
        private const string TAG = "ReaderLogger";

        public void ShowMessage(LoggerContext context, MessageLevel level, string message)
        {
            Log.Debug(TAG, $"{level} - {message}");
        }
    }
}

/*
 * Receives tags from Android reader mode and passes each one to the owning NfcReader's
 * OnTagDiscovered handler on the main thread.
 */
using System;
using Android.Content;
using Android.Nfc;
using Android.Nfc.Tech;
using Java.Lang;
using Xamarin.Forms;
using static Android.Nfc.NfcAdapter;

namespace Cyvito.Droid.Services.Nfc
{
    public class ReaderCallback : Java.Lang.Object, IReaderCallback
    {
        private NfcReader _nfcTagReader;

        public ReaderCallback(NfcReader nfcTagReader)
        {
            _nfcTagReader = nfcTagReader;
        }

        public void OnTagDiscovered(Android.Nfc.Tag tag)
        {
            // Android calls this off the UI thread; the handler runs later on the UI thread, and
            // nothing happens if no handler is set.
            Device.BeginInvokeOnMainThread(() =>
            {
                _nfcTagReader.OnTagDiscovered?.Invoke(tag);
            });
        }
    }
}

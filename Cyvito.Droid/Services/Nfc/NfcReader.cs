/*
 * Wraps the default Android NFC adapter in reader mode and reports its state to shared code. Start
 * and Stop turn reader mode on and off for the current activity, limited to NfcA and NfcB tags,
 * and each discovered tag reaches OnTagDiscovered through the ReaderCallback built in the
 * constructor.
 */
using System;
using Android.Nfc;
using Android.OS;
using Java.Interop;
using Cyvito.Models;
using Cyvito.Services.Nfc;
using Xamarin.Essentials;
using static Android.Nfc.NfcAdapter;

namespace Cyvito.Droid.Services.Nfc
{
    public class NfcReader:INfcReader
    {
        private readonly ReaderCallback readerCallback;

        /// <summary>
        /// Fetched once when the object is created, and null on devices without NFC.
        /// </summary>
        private readonly NfcAdapter nfcAdapter = NfcAdapter.GetDefaultAdapter(Platform.CurrentActivity);

        public Action<object> OnTagDiscovered { get; set; }

        private readonly NfcReaderFlags nfcReaderFlags =NfcReaderFlags.NfcA | NfcReaderFlags.NfcB;

        private readonly Bundle nfcReaderOptions = new Bundle();

        public NfcReader()
        {
            readerCallback = new ReaderCallback(this);
        }

        public void Start()
        {
            // Does nothing when there is no adapter or NFC is switched off, so reader mode stays
            // off until Start is called again after NFC is enabled.
            if(nfcAdapter!=null && nfcAdapter.IsEnabled)
            nfcAdapter.EnableReaderMode(Platform.CurrentActivity, readerCallback, nfcReaderFlags, nfcReaderOptions);
        }

        public void Stop()
        {
            if(nfcAdapter!=null && nfcAdapter.IsEnabled)
            nfcAdapter.DisableReaderMode(Platform.CurrentActivity);
        }

        public NfcAdapterStatus GetNfcAdapterStatus()
        {
            if (nfcAdapter == null)
            {
                return NfcAdapterStatus.NoAdapter;
            }
            else
            {
                if (nfcAdapter.IsEnabled == false) { return NfcAdapterStatus.Disabled; }
                else { return NfcAdapterStatus.Enabled;  }
            }
        }

        public void GoToNFCSettings()
        {
            var intent = new Android.Content.Intent(Android.Provider.Settings.ActionNfcSettings);
            // NewTask is needed because the settings screen is started from the application
            // context rather than from an activity.
            intent.AddFlags(Android.Content.ActivityFlags.NewTask);
            Android.App.Application.Context.StartActivity(intent);
        }
    }
}

/*
 * Reports NfcAdapterStatus, opens NFC settings, and hands discovered tags to the OnTagDiscovered
 * callback.
 */
using System;
using Cyvito.Models;

namespace Cyvito.Services.Nfc
{
  public interface INfcReader
  {
    Action<object> OnTagDiscovered { get; set; }
    NfcAdapterStatus GetNfcAdapterStatus();
    void GoToNFCSettings();
    void Start();
    void Stop();
  }
}

// Stand-in for the Android.Nfc types of Mono.Android that Cyvito.Droid uses: the phone's NFC adapter
// (present or absent, on or off: NfcSettings), whose reader mode hands the reader callback the tag
// of each card held to the phone (NfcSettings.Tap). The tag's techs answer from the card's image
// file (NfcCard.cs, which describes the format).
// In card emulation, HostCardEmulation stands in for the phone's NFC controller facing a reader.
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Nfc
{
    [System.Flags]
    public enum NfcReaderFlags
    {
        NfcA = 1,
        NfcB = 2
    }

    public sealed class NfcAdapter : Java.Lang.Object
    {
        static readonly NfcAdapter adapter = new NfcAdapter();

        NfcAdapter()
        {
        }

        public bool IsEnabled => NfcSettings.Enabled;

        internal IReaderCallback ReaderCallback { get; private set; }

        NfcReaderFlags readerFlags;

        public static NfcAdapter GetDefaultAdapter(Context context) => NfcSettings.Present ? adapter : null;

        public void EnableReaderMode(Activity activity, IReaderCallback callback, NfcReaderFlags flags, Bundle extras) => (ReaderCallback, readerFlags) = (callback, flags);

        public void DisableReaderMode(Activity activity) => ReaderCallback = null;

        // Reader mode polls only the kinds of tag its flags name.
        internal static void Discover(Tag tag)
        {
            var techs = tag.GetTechList();
            if (NfcSettings.Present && NfcSettings.Enabled
                && (adapter.readerFlags.HasFlag(NfcReaderFlags.NfcA) && techs.Contains("android.nfc.tech.NfcA")
                    || adapter.readerFlags.HasFlag(NfcReaderFlags.NfcB) && techs.Contains("android.nfc.tech.NfcB")))
                adapter.ReaderCallback?.OnTagDiscovered(tag);
        }

        public interface IReaderCallback
        {
            void OnTagDiscovered(Tag tag);
        }
    }

    public sealed class Tag : Java.Lang.Object
    {
        internal Tag(NfcCard card) => Card = card;

        internal NfcCard Card { get; }

        public byte[] GetId() => Card.Uid;

        public string[] GetTechList() => Card.Tech;
    }

    public class TagLostException : Java.IO.IOException
    {
        public TagLostException() : base("Tag was lost.")
        {
        }
    }
}

namespace Android.Nfc.Tech
{
    public abstract class BasicTagTechnology : Java.Lang.Object
    {
        protected BasicTagTechnology(Tag tag) => Tag = tag;

        public Tag Tag { get; }

        internal static bool Has(Tag tag, string tech) => tag.GetTechList().Contains("android.nfc.tech." + tech);

        public void Connect() => Tag.Card.Exchange();

        // A raw frame: only an ISO-DEP card answers one here.
        public virtual byte[] Transceive(byte[] data)
        {
            Tag.Card.Exchange();
            throw new Java.IO.IOException("Transceive failed");
        }

        public void Close()
        {
        }
    }

    public sealed class NfcA : BasicTagTechnology
    {
        NfcA(Tag tag) : base(tag)
        {
        }

        public short Sak => Tag.Card.Sak;

        public static NfcA Get(Tag tag) => Has(tag, nameof(NfcA)) ? new NfcA(tag) : null;

        public byte[] GetAtqa() => Tag.Card.Atqa;
    }

    public sealed class NfcB : BasicTagTechnology
    {
        NfcB(Tag tag) : base(tag)
        {
        }

        public static NfcB Get(Tag tag) => Has(tag, nameof(NfcB)) ? new NfcB(tag) : null;
    }

    public sealed class IsoDep : BasicTagTechnology
    {
        IsoDep(Tag tag) : base(tag)
        {
        }

        public static IsoDep Get(Tag tag) => Has(tag, nameof(IsoDep)) ? new IsoDep(tag) : null;

        public void SetTimeout(int timeout)
        {
        }

        public override byte[] Transceive(byte[] data) => Tag.Card.Answer(data);
    }

    public sealed class MifareClassic : BasicTagTechnology
    {
        MifareClassic(Tag tag) : base(tag)
        {
        }

        public static MifareClassic Get(Tag tag) => Has(tag, nameof(MifareClassic)) ? new MifareClassic(tag) : null;

        public byte[] ReadBlock(int blockIndex) => Tag.Card.ReadBlock(blockIndex);

        public bool AuthenticateSectorWithKeyA(int sectorIndex, byte[] key) => Tag.Card.Authenticate(sectorIndex, key, true);

        public bool AuthenticateSectorWithKeyB(int sectorIndex, byte[] key) => Tag.Card.Authenticate(sectorIndex, key, false);
    }

    public sealed class MifareUltralight : BasicTagTechnology
    {
        MifareUltralight(Tag tag) : base(tag)
        {
        }

        public static MifareUltralight Get(Tag tag) => Has(tag, nameof(MifareUltralight)) ? new MifareUltralight(tag) : null;

        public byte[] ReadPages(int pageOffset) => Tag.Card.ReadPages(pageOffset);
    }
}

namespace Android.Nfc.CardEmulators
{
    public enum DeactivationReason
    {
        LinkLoss = 0,
        Deselected = 1
    }

    public abstract class HostApduService : Service
    {
        public abstract byte[] ProcessCommandApdu(byte[] commandApdu, Bundle extras);

        public abstract void OnDeactivated(DeactivationReason reason);
    }

    // A reader in the field (a test playing the gate reader) sends an APDU with Transceive: the
    // system hands it, on the main thread, to the app's HCE service (the one the manifest declares
    // for HOST_APDU_SERVICE) and returns its answer.
    public static class HostCardEmulation
    {
        public static Task<byte[]> Transceive(byte[] commandApdu)
        {
            var thread = ActivityThread.Current;
            var answer = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            thread.Looper.Post(() =>
            {
                try
                {
                    var service = (HostApduService)thread.BindService("android.nfc.cardemulation.action.HOST_APDU_SERVICE");
                    answer.SetResult(service.ProcessCommandApdu(commandApdu, null));
                }
                catch (Exception e)
                {
                    answer.SetException(e);
                }
            });
            return answer.Task;
        }
    }
}

// Stand-in for the Android.Nfc types of Mono.Android that 005 uses: a phone with NFC switched on,
// whose reader mode keeps the callback it is given. No tag is ever in the field yet (delivering a
// card to the reader belongs to the NFC job), so connecting to a tag loses it. In card emulation,
// HostCardEmulation stands in for the phone's NFC controller facing a reader.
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

        public bool IsEnabled => true;

        internal IReaderCallback ReaderCallback { get; private set; }

        public static NfcAdapter GetDefaultAdapter(Context context) => adapter;

        public void EnableReaderMode(Activity activity, IReaderCallback callback, NfcReaderFlags flags, Bundle extras) => ReaderCallback = callback;

        public void DisableReaderMode(Activity activity) => ReaderCallback = null;

        public interface IReaderCallback
        {
            void OnTagDiscovered(Tag tag);
        }
    }

    public sealed class Tag : Java.Lang.Object
    {
        readonly byte[] id;
        readonly string[] techList;

        internal Tag(byte[] id, string[] techList)
        {
            this.id = id;
            this.techList = techList;
        }

        public byte[] GetId() => id;

        public string[] GetTechList() => techList;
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

        public void Connect() => throw new TagLostException();

        public byte[] Transceive(byte[] data) => throw new TagLostException();

        public void Close()
        {
        }
    }

    public sealed class NfcA : BasicTagTechnology
    {
        NfcA(Tag tag) : base(tag)
        {
        }

        public short Sak => 0;

        public static NfcA Get(Tag tag) => Has(tag, nameof(NfcA)) ? new NfcA(tag) : null;

        public byte[] GetAtqa() => new byte[2];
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
    }

    public sealed class MifareClassic : BasicTagTechnology
    {
        MifareClassic(Tag tag) : base(tag)
        {
        }

        public static MifareClassic Get(Tag tag) => Has(tag, nameof(MifareClassic)) ? new MifareClassic(tag) : null;

        public byte[] ReadBlock(int blockIndex) => throw new TagLostException();

        public bool AuthenticateSectorWithKeyA(int sectorIndex, byte[] key) => throw new TagLostException();

        public bool AuthenticateSectorWithKeyB(int sectorIndex, byte[] key) => throw new TagLostException();
    }

    public sealed class MifareUltralight : BasicTagTechnology
    {
        MifareUltralight(Tag tag) : base(tag)
        {
        }

        public static MifareUltralight Get(Tag tag) => Has(tag, nameof(MifareUltralight)) ? new MifareUltralight(tag) : null;

        public byte[] ReadPages(int pageOffset) => throw new TagLostException();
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

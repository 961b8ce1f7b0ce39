// Part of the Android stand-in (see Android.Nfc.cs): the phone's NFC settings, and the card a user
// holds to the phone, which answers from its image file.
//
// A card image is a JSON file (hex strings may hold spaces):
//   "tech"   the tag's techs, by their class name in android.nfc.tech: ["NfcA", "MifareClassic"]
//   "uid", "sak", "atqa"   hex; ATQA as the two bytes NfcA.GetAtqa gives
//   Mifare Classic: "sectors": { "1": { "keyA": hex, "keyB": hex, "blocks": [hex, ...] } }
//     the blocks of the sector from its first (16 bytes each; those not given read as zeros); a
//     sector opens with its key A or B, and reading a block of a sector not open fails
//   Mifare Ultralight: "pages": hex of the pages from page 0 (4 bytes each); ReadPages(n) gives
//     the 4 pages from n, and fails past the end
//   EMV over IsoDep: "applications": [ { "aid": hex, "pdol": hex (a DOL; none if left out),
//     "gpo": hex (the answer to GET PROCESSING OPTIONS: its 80 or 77 template),
//     "records": { "SFI.record": hex (the 70 template) } } ]
//     SELECT "2PAY.SYS.DDF01" answers the directory of the applications (6F: 84, A5: BF0C: 61: 4F
//     each), SELECT of an AID its FCI (6F: 84, A5: 9F38), GET PROCESSING OPTIONS the "gpo" of the
//     application selected (6700 when its data is not as long as the PDOL asks), READ RECORD the
//     record (6A83 if none); every answer ends with its status word, 6A82 for an unknown name and
//     6D00 for any other command.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Android.Nfc
{
    /// <summary>The phone's NFC (stand-in settings, set by tests).</summary>
    public static class NfcSettings
    {
        // The phone has an NFC adapter.
        public static bool Present { get; set; } = true;

        // The user has switched it on.
        public static bool Enabled { get; set; } = true;

        // Holds the card of this image file to the phone; in reader mode the adapter hands its tag
        // to the reader callback. The card leaves the field after that many exchanges (connecting,
        // a command, an authentication or a read): the next one throws TagLostException.
        public static void Tap(string imageFile, int exchanges = int.MaxValue) =>
            NfcAdapter.Discover(new Tag(new NfcCard(imageFile, exchanges)));
    }

    internal sealed class NfcCard
    {
        readonly Image image;
        int exchanges;
        int openSector = -1;
        Application selected;

        internal NfcCard(string imageFile, int exchanges)
        {
            image = JsonSerializer.Deserialize<Image>(File.ReadAllText(imageFile), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            this.exchanges = exchanges;
        }

        internal string[] Tech => image.Tech.Select(t => "android.nfc.tech." + t).ToArray();

        internal byte[] Uid => Hex(image.Uid);

        internal short Sak => Hex(image.Sak ?? "00")[0];

        internal byte[] Atqa => Hex(image.Atqa ?? "0000");

        internal void Exchange()
        {
            if (exchanges-- <= 0)
                throw new TagLostException();
        }

        internal bool Authenticate(int sector, byte[] key, bool keyA)
        {
            Exchange();
            var s = image.Sectors?.GetValueOrDefault(sector);
            openSector = s != null && Hex(keyA ? s.KeyA : s.KeyB).SequenceEqual(key) ? sector : -1;
            return openSector >= 0;
        }

        internal byte[] ReadBlock(int block)
        {
            Exchange();
            if (block / 4 != openSector)
                throw new Java.IO.IOException("Transceive failed");
            var blocks = image.Sectors[openSector].Blocks;
            return block % 4 < blocks.Length ? Hex(blocks[block % 4]) : new byte[16];
        }

        internal byte[] ReadPages(int page)
        {
            Exchange();
            var pages = Hex(image.Pages);
            if (page * 4 + 16 > pages.Length)
                throw new Java.IO.IOException("Transceive failed");
            return pages.Skip(page * 4).Take(16).ToArray();
        }

        // An ISO 7816 command: CLA INS P1 P2 [Lc data] [Le].
        internal byte[] Answer(byte[] apdu)
        {
            Exchange();
            var apps = image.Applications ?? new Application[0];
            switch (apdu[1])
            {
                case 0xA4:
                    var name = apdu.Skip(5).Take(apdu[4]).ToArray();
                    if (Encoding.ASCII.GetString(name) == "2PAY.SYS.DDF01")
                        return Ok(Tlv("6F", Tlv("84", name), Tlv("A5", Tlv("BF0C", apps.Select(a => Tlv("61", Tlv("4F", Hex(a.Aid)))).ToArray()))));
                    selected = apps.FirstOrDefault(a => Hex(a.Aid).SequenceEqual(name));
                    if (selected == null)
                        return new byte[] { 0x6A, 0x82 };
                    return Ok(Tlv("6F", Tlv("84", name), Tlv("A5", selected.Pdol == null ? new byte[0] : Tlv("9F38", Hex(selected.Pdol)))));
                case 0xA8 when selected != null:
                    // 83 L data: the PDOL's values, as long as it asks.
                    return apdu[6] == DolLength(Hex(selected.Pdol)) ? Ok(Hex(selected.Gpo)) : new byte[] { 0x67, 0x00 };
                case 0xB2 when selected != null:
                    // P1 is the record, P2 the SFI in its top 5 bits.
                    return selected.Records.TryGetValue($"{apdu[3] >> 3}.{apdu[2]}", out var record) ? Ok(Hex(record)) : new byte[] { 0x6A, 0x83 };
                default:
                    return new byte[] { 0x6D, 0x00 };
            }
        }

        static byte[] Ok(byte[] data) => data.Concat(new byte[] { 0x90, 0x00 }).ToArray();

        static byte[] Tlv(string tag, params byte[][] value)
        {
            var v = value.SelectMany(x => x).ToArray();
            var length = v.Length < 0x80 ? new[] { (byte)v.Length } : new byte[] { 0x81, (byte)v.Length };
            return Hex(tag).Concat(length).Concat(v).ToArray();
        }

        // The sum of the lengths a DOL asks for: tags (a first byte xxx11111 goes on while the next
        // has bit 8 set), each followed by its length.
        static int DolLength(byte[] dol)
        {
            int length = 0;
            for (int i = 0; i < dol.Length; i++)
            {
                if ((dol[i] & 0x1F) == 0x1F)
                    while ((dol[++i] & 0x80) != 0)
                    {
                    }
                length += dol[++i];
            }
            return length;
        }

        static byte[] Hex(string hex) => Convert.FromHexString((hex ?? "").Replace(" ", ""));

        sealed class Image
        {
            public string[] Tech { get; set; }
            public string Uid { get; set; }
            public string Sak { get; set; }
            public string Atqa { get; set; }
            public Dictionary<int, Sector> Sectors { get; set; }
            public string Pages { get; set; }
            public Application[] Applications { get; set; }
        }

        sealed class Sector
        {
            public string KeyA { get; set; }
            public string KeyB { get; set; }
            public string[] Blocks { get; set; }
        }

        sealed class Application
        {
            public string Aid { get; set; }
            public string Pdol { get; set; }
            public string Gpo { get; set; }
            public Dictionary<string, string> Records { get; set; } = new Dictionary<string, string>();
        }
    }
}

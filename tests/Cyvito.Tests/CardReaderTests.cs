/*
 * Feeds the card library one reader at a time and checks the key that a tap yields: a bank card's
 * PAN and expiry read over EMV APDUs, the printed number of a Cyvito ticket kept in Mifare Classic
 * or Ultralight memory, or otherwise the tag's UID. Each Card answers commands through a
 * hex-string lambda or serves slices of Memory, and Read registers it as the only reader before
 * calling WaitNewCard. Exceptions thrown by the card must reach the caller, and a card that shows
 * no tag must end in Timeout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyvito.Cards;
using Xunit;

namespace Cyvito.Tests
{
    public class CardReaderTests
    {
        // A card in the field: answers APDUs (hex in, hex out with SW) or holds Mifare memory.
        class Card : IHdwReader
        {
            public MediumInfo Tag;
            public Func<string, string> Apdu = _ => "6D00";
            public byte[] Memory;
            public MfClassicKeyType? OpensWith;
            /// <summary>
            /// When set, both Mifare reads throw IOException, which models a tag that leaves the
            /// field.
            /// </summary>
            public bool Lost;
            bool authenticated;

            public string Name => "card";
            public bool IsSerialConnection => false;
            public ReaderDeviceInstance[] GetDevices() => new ReaderDeviceInstance[0];
            public ReaderDeviceInstance? GetDevice(string port) => null;
            public bool InitializeReader(object deviceId, bool IsEnv) => true;
            public bool IsOpen(object deviceId) => true;
            public void Indicate(object deviceId, IndicationStatus status, bool silent) { }
            public void SetIndicationMode(object deviceId, IndicationMode mode) { }
            public MediumInfo WaitForTag(object deviceId, int timeout) => Tag;

            public bool SendTransparentCommand(object deviceId, byte[] command, out byte[] reply)
            {
                // Commands reach the lambda as upper-case hex. Its reply, any data followed by the
                // two-byte status word, is converted back, so every reply must be valid hex.
                reply = Convert.FromHexString(Apdu(Convert.ToHexString(command)));
                return true;
            }

            public bool AuthMifareClassicSector(object deviceId, MfClassicKeyType keyType, byte sectorNo, byte[] key)
            {
                // Succeeds only for sector 1, the key type in OpensWith and a key of all 0xFF.
                // Every call overwrites authenticated, so a failed attempt also blocks later block
                // reads.
                return authenticated = keyType == OpensWith && sectorNo == 1 && key.All(b => b == 0xFF);
            }

            public bool ReadMifareClassicBlock(object deviceId, uint blockNo, out byte[] block)
            {
                if (!authenticated || Lost) throw new IOException("Tag was lost.");
                // Block n is bytes 16n to 16n+15. After the 64 blank bytes, the Ticket therefore
                // starts at block 4, the first block of sector 1.
                block = Memory.Skip((int)blockNo * 16).Take(16).ToArray();
                return true;
            }

            public bool ReadMifareUltralightBlock(object deviceId, byte pageNo, out byte[] block)
            {
                if (Lost) throw new IOException("Tag was lost.");
                // Page n starts at byte 4n, but 16 bytes (four pages) come back. After the 16
                // blank bytes, the Ticket starts at page 4.
                block = Memory.Skip(pageNo * 4).Take(16).ToArray();
                return true;
            }
        }

        // As NfcCardAlg runs the library.
        static CardReadInfo Read(Card card)
        {
            Cards.Cards.ListReaders(new List<IHdwReader> { card }, null);
            return new CardReader(card, 0, "").WaitNewCard(6000);
        }

        /// <summary>
        /// Builds a TLV with a one-byte length counted in bytes: T("82", "2000") gives "82022000".
        /// </summary>
        static string T(string tag, string value) => tag + (value.Length / 2).ToString("X2") + value;

        const string SelectPpse = "00A404000E325041592E5359532E444446303100";
        static readonly MediumInfo IsoDep = new MediumInfo { Uid = new byte[] { 0x41, 1, 2, 3, 4, 5, 6, 7, 0x20 }, Sak = 0x20, Protocol = WlProtocolType.TypeA };
        // Serial number 12345, then EndTime, Region, Discount, CRC 23C5; the signature left blank.
        static readonly byte[] Ticket = Convert.FromHexString("01000000303970DBD88000030A000000000000000000000000000000000023C5").Concat(new byte[16]).ToArray();

        [Fact]
        public void BankCardGivesPanAndExpiry()
        {
            // Visa-style: a PDOL asking 3 bytes of 9F1A, the GPO answer behind 61xx, track 2 in it.
            string gpo = T("77", T("82", "2000") + T("57", "4111111111111111D2812201"));
            // A valid GPO is 62 hex digits: 80A80000, Lc 19, tag 83, length 17, the 23 PDOL bytes
            // and Le. 9C is data byte 7 + 19 = 26, which is hex index 52. The reply 6114 announces
            // the 20 bytes of gpo (2 for 77 and its length, 4 for the 82 TLV, 14 for the 57 TLV),
            // and 00C0000014 then fetches them. A wrong length gets 6700 and non-digits get 6985.
            var visa = new Card { Tag = IsoDep, Apdu = apdu => apdu switch
            {
                SelectPpse => T("6F", T("A5", T("BF0C", T("61", T("4F", "A0000000031010"))))) + "9000",
                "00A4040007A000000003101000" => T("6F", T("84", "A0000000031010") + T("A5", T("9F38", "9F66049F02069F37045F2A029A039C019F1A03"))) + "9000",
                // 23 bytes of PDOL data, with 9C (at 19) in BCD.
                _ when apdu.StartsWith("80A8") => apdu.Length != 62 || !apdu.StartsWith("80A800001983") ? "6700" : apdu.Substring(52, 2).All(char.IsDigit) ? "6114" : "6985",
                "00C0000014" => gpo + "9000",
                _ => "6D00"
            }};
            // Mir-style: the first AID is not there, no PDOL, AFL in format 1, records behind 6Cxx.
            string expiry = T("70", T("5F24", "271130"));
            // READ RECORD takes P2 = SFI × 8 + 4, so the AFL entries 08 (SFI 1, record 1) and 10
            // (SFI 2, record 2) become 00B2010C and 00B20214. 6C08 asks for a retry with Le 08,
            // the length of expiry. The trailing F of 5A pads the 19-digit PAN and is dropped from
            // the expected number.
            var mir = new Card { Tag = new MediumInfo { Uid = new byte[] { 1, 2, 3, 4 }, Protocol = WlProtocolType.TypeB }, Apdu = apdu => apdu switch
            {
                SelectPpse => T("6F", T("A5", T("BF0C", T("61", T("4F", "A0000006581099")) + T("61", T("4F", "A0000006581010"))))) + "9000",
                "00A4040007A000000658109900" => "6A82",
                "00A4040007A000000658101000" => T("6F", T("84", "A0000006581010")) + "9000",
                "80A8000002830000" => T("80", "1980" + "08010100" + "10020200") + "9000",
                "00B2010C00" => "6C08",
                "00B2010C08" => expiry + "9000",
                "00B2021400" => T("70", T("5A", "2200123456789012345F")) + "9000",
                _ => "6D00"
            }};

            // Visa's expiry comes from track 2, where the digits after D, 2812, give year 28 and
            // month 12. Mir's comes from 5F24 271130.
            foreach (var (card, pan, year, month) in new[] { (visa, "4111111111111111", "28", "12"), (mir, "2200123456789012345", "27", "11") })
            {
                var info = Read(card);
                var bank = Assert.IsType<BankCardInfo>(info.AdditionalCardInfo);
                Assert.Equal((CardReadStatus.Successfull, KeyIdType.Bank, pan, year, month), (info.Status, info.Key.IdType, bank.PrintNumber, bank.Year, bank.Month));
            }
        }

        [Fact]
        public void TravelCardGivesPrintedNumber()
        {
            var classic = new Card { Tag = new MediumInfo { Sak = 0x08, Protocol = WlProtocolType.TypeA }, Memory = new byte[64].Concat(Ticket).ToArray(), OpensWith = MfClassicKeyType.TypeB };
            var ultralight = new Card { Tag = new MediumInfo { Sak = 0x00, Protocol = WlProtocolType.TypeA }, Memory = new byte[16].Concat(Ticket).ToArray() };
            foreach (var card in new[] { classic, ultralight })
            {
                var info = Read(card);
                Assert.Equal((CardReadStatus.Successfull, KeyIdType.Cyvito, "0000012345"), (info.Status, info.Key.IdType, ((PrintableCardInfo)info.CyvitoKey).PrintNumber));
            }

            // A changed serial number fails the CRC: not a Cyvito key.
            ultralight.Memory[20] ^= 1;
            // Memory[20] is Ticket byte 4, behind the 16 blank bytes. The same card object is
            // reused, so the flip only affects the read below.
            var wrong = Read(ultralight);
            Assert.Equal((CardReadStatus.Wrong, KeyIdType.UidCard), (wrong.Status, wrong.Key.IdType));
        }

        [Fact]
        public void CardLostMidReadPropagates()
        {
            // Only the PPSE select is answered and the next command throws. The IOException must
            // escape WaitNewCard rather than become a status.
            var bank = new Card { Tag = IsoDep, Apdu = apdu => apdu == SelectPpse ? T("6F", T("A5", T("BF0C", T("61", T("4F", "A0000000031010"))))) + "9000" : throw new IOException("Tag was lost.") };
            var classic = new Card { Tag = new MediumInfo { Sak = 0x18, Protocol = WlProtocolType.TypeA }, Memory = new byte[64].Concat(Ticket).ToArray(), OpensWith = MfClassicKeyType.TypeA, Lost = true };
            Assert.Throws<IOException>(() => Read(bank));
            Assert.Throws<IOException>(() => Read(classic));
        }

        [Fact]
        public void OtherTagGivesUidKey()
        {
            // An ISO-DEP card with no payment application, a Classic sector no key opens, a blank Ultralight.
            var tags = new[]
            {
                new Card { Tag = IsoDep, Apdu = _ => "6A82" },
                new Card { Tag = new MediumInfo { Uid = new byte[] { 9, 9, 9, 9 }, Sak = 0x08, Protocol = WlProtocolType.TypeA }, Memory = new byte[64].Concat(Ticket).ToArray() },
                new Card { Tag = new MediumInfo { Uid = new byte[] { 4, 5, 6, 7, 8, 9, 10 }, Protocol = WlProtocolType.TypeA }, Memory = new byte[64] },
            };
            foreach (var card in tags)
            {
                var info = Read(card);
                Assert.Equal((CardReadStatus.Successfull, KeyIdType.UidCard, card.Tag.Uid), (info.Status, info.Key.IdType, info.Key.Id));
            }
            // A Card with no Tag returns null from WaitForTag, and the read ends in Timeout.
            Assert.Equal(CardReadStatus.Timeout, Read(new Card()).Status);
        }
    }
}

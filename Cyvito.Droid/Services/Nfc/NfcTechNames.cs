/*
 * Holds the Android tech class names that Tag.GetTechList reports, so a tag's techs can be matched
 * by string.
 */
namespace Cyvito.Droid.Services.Nfc
{
    public static class NfcTechNames
    {
        public const string IsoDep = "android.nfc.tech.IsoDep";
        public const string MifareClassic = "android.nfc.tech.MifareClassic";
        public const string MifareUltralight = @"android.nfc.tech.MifareUltralight";
        public const string Ndef = @"android.nfc.tech.Ndef";
        public const string NdefFormatable = @"android.nfc.tech.NdefFormatable";
        public const string NfcA = @"android.nfc.tech.NfcA";
        public const string NfcB = @"android.nfc.tech.NfcB";
        public const string NfcBarcode = @"android.nfc.tech.NfcBarcode";
        public const string NfcF = @"android.nfc.tech.NfcF";
        public const string NfcV = @"android.nfc.tech.NfcV";

        /// <summary>
        /// Each inner array holds one tech; in Android's tech-list filter form a tag matches an
        /// inner list when it has every tech in it, so any single listed tech is enough, and
        /// NfcBarcode is not listed.
        /// </summary>
        public static string[][] TechLists = new string[][]
        {
            new string[]{IsoDep},
            new string[]{MifareClassic},
            new string[]{MifareUltralight},
            new string[]{Ndef},
            new string[]{NdefFormatable},
            new string[]{NfcA},
            new string[]{NfcB},
            new string[]{NfcF},
            new string[]{NfcV}
        };
    }
}

/*
 * Keeps the device's barcode token in App.Settings.Barcode as Base64 and builds the scannable
 * string from it. RefreshBarcodeAsync gets a new token or replaces the current one through
 * App.ClientService. GenerateBarcodeString stamps a copy of the token with the local time and a
 * recomputed checksum. GetCurrentBarCodeId picks a medium from a list by comparing it with a
 * SHA-256 hash of the token bytes from offset 6.
 */
using Cyvito.ApiModel.Client;
using Cyvito.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Cyvito.Services.Barcode
{
    public class BarcodeService
    {
        public BarcodeService()
        {
        }

        public async Task RefreshBarcodeAsync()
        {
            var barCode = App.Settings.Barcode;

            byte[] encryptedBarcode = null;
            // A missing value, or one that is not valid Base64, leaves encryptedBarcode null, and
            // the code then asks for a brand-new token.
            try
            {
                encryptedBarcode = !string.IsNullOrEmpty(barCode) ? Convert.FromBase64String(barCode) : null;
            }
            catch
            {
                // ignored
            }

            if (encryptedBarcode == null)
            {
                App.Settings.Barcode = await App.ClientService.SetStokenNew($"{DeviceInfo.Manufacturer} {DeviceInfo.Model}");
            }
            else
            {
                // The token bytes from offset 6 are hashed with SHA-256 and sent so the server can
                // replace the token. GetCurrentBarCodeId hashes the same slice.
                var mobileSid = encryptedBarcode.GetArray(6, 16);
                using SHA256 sha256Hash = SHA256.Create();
                var mobileId = sha256Hash.ComputeHash(mobileSid);

                App.Settings.Barcode = await App.ClientService.SetStokenReplace(mobileId);
            }
        }

        public void ClearBarcode()
        {
            App.Settings.Barcode = null;
        }

        public string GenerateBarcodeString()
        {
            try
            {
                var barCode = App.Settings.Barcode;

                byte[] encryptedBarcode = Convert.FromBase64String(barCode);
                // Byte 3 is set before firstBytes is taken, so the new value is covered by the
                // checksum.
                encryptedBarcode[3] = 3;

                #region UTC Time
                //UTC Time
                var time = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);

                // Taking the last two characters drops the minus sign of a negative offset: -5
                // formats as "-05" and becomes "05". The sign is added separately below.
                var hours = string.Format("{0:D2}", time.Hours);
                hours = hours.Substring(hours.Length - 2);

                var minutes = string.Format("{0:D2}", time.Minutes);
                minutes = minutes.Substring(minutes.Length - 2);


                var sign = time.Hours >= 0 ? "+" : "-";
                // Format "u" gives "yyyy-MM-dd HH:mm:ssZ" for local time. The Z is trimmed and the
                // offset is appended, for example "+02:30".
                var currentTime = $"{DateTime.Now.ToString("u").TrimEnd('Z')}{sign}{hours}:{minutes}";
                var bytesCurrentDate = Encoding.ASCII.GetBytes(currentTime);
                #endregion

                //Merge bytes
                var mergeBytes = encryptedBarcode.ConcatArrays(bytesCurrentDate);

                //Get array of the first 4 bytes
                var firstBytes = encryptedBarcode.GetArray(0, 4);

                //Get array excluding crc Array
                var lastBytes = encryptedBarcode.GetArray(6, encryptedBarcode.Length - 6);

                //Get new CRC
                var crcBytes = firstBytes.ConcatArrays(lastBytes, bytesCurrentDate);
                // The checksum covers bytes 0-3, every byte from index 6 on, and the timestamp.
                // That is everything except the two checksum slots at indices 4 and 5, which
                // receive crc[1] and crc[0] in that order.
                var crc = BitConverter.GetBytes(crcBytes.Crc16Ccitt());

                //Replace crc
                mergeBytes[4] = crc[1];
                mergeBytes[5] = crc[0];
                return Convert.ToBase64String(mergeBytes);
            }
            catch
            {
                // ignored
            }

            // Any failure gives null, such as no stored token, invalid Base64 or a token too short
            // for the slices.
            return null;
        }

        public int GetCurrentBarCodeId(IEnumerable<Medium> mediums)
        {
            try
            {
                var barCode = App.Settings.Barcode;

                if (!string.IsNullOrEmpty(barCode))
                {
                    byte[] encryptedBarcode = Convert.FromBase64String(barCode);
                    // 22 bytes is the 6-byte prefix plus the 16 bytes that are hashed below.
                    if (encryptedBarcode != null && encryptedBarcode.Length >= 22)
                    {
                        var mobileSid = encryptedBarcode.GetArray(6, 16);
                        if (mobileSid != null && mobileSid.Length > 0)
                        {
                            using var sha256Hash = SHA256.Create();
                            var mobileId = sha256Hash.ComputeHash(mobileSid);
                            var hexMobileId = ByteArrayHelper.BytesToHex(mobileId);

                            // Only the TypeId 10 medium with the highest Id is compared, so an
                            // older medium that matches still gives 0.
                            var mediaBarCode = mediums.Where(x => x.TypeId == 10).OrderBy(x => x.Id).ToList();
                            if (mediaBarCode.Count > 0)
                            {
                                var currentMedia = mediaBarCode.Last();
                                if (ByteArrayHelper.BytesToHex(currentMedia.MediumSid) == hexMobileId)
                                    return currentMedia.Id;
                            }
                        }
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                // Errors, including a null mediums sequence, are logged and return 0, the same as
                // when nothing matches.
                App.Log.LogError(e, nameof(GetCurrentBarCodeId));
            }
            return 0;
        }
    }
}

/*
 * Emulates a contactless card through Android host card emulation and answers reader commands with
 * status-word byte arrays. Nothing is answered until the settings say the app is active and a
 * barcode exists. A reader must first send a SELECT for the one supported AID. That sets a static
 * flag, after which a GET command returns the generated barcode string as ASCII. Any other command
 * after selection clears the flag, so the reader has to select again.
 */
using System;
using System.Linq;
using Android.Nfc.CardEmulators;
using Android.App;
using System.Text;
using System.IO;
using Android.OS;
using Java.Util;

namespace Cyvito.Droid.Services.Nfc
{
    [Service(Exported = true, Enabled = true, Permission = "android.permission.BIND_NFC_SERVICE")]
    [IntentFilter(new[] { "android.nfc.cardemulation.action.HOST_APDU_SERVICE" }, Categories = new[] { "android.intent.category.DEFAULT" })]
    [MetaData("android.nfc.cardemulation.host_apdu_service", Resource = "@xml/aid_list")]
    public class CardService : HostApduService
    {
        // First four bytes of a SELECT by name command. A command matches when it starts with
        // exactly these bytes.
        private static readonly byte[] SELECT_AID_HEADER = new byte[]
        {
            // CLA
            0x00,
            // INS
            0xA4,
            // P1
            0x04,
            // P2
            0x00
        };

        // Header of the command that asks for the barcode. It is accepted only while an AID is
        // selected.
        private static readonly byte[] GET_NFCID = new byte[]
        {
            // CLA
            0x00,
            // INS
            0x01,
            // P1
            0x00,
            // P2
            0x00
        };

        // AID: 0xA00000076302
        private static readonly byte[] AID_NUMBER = new byte[]
        {
            0xA0,
            0x00,
            0x00,
            0x07,
            0x63,
            0x02
        };

        private static readonly byte[] SELECT_OK_SW = new byte[]
        {
            // SW1 = 0x90, SW2 = 0x00 - Normal processing. 
            0x90, 0x00
        };

        private static readonly byte[] AID_WRONG = new byte[]
        {
            // SW1 = 0x6A, SW2 = 0x82 - File not found 
            0x6A, 0x82
        };

        // Sent for any command that is not understood, and for any exception.
        private static readonly byte[] UNKNOWN_CMD_SW = new byte[]
        {
            0x00, 0x00
        };

        // Returned before any parsing whenever the app is inactive or has no barcode.
        private static readonly byte[] COMMAND_NOT_ACCEPTED_INACTIVE_STATE = new byte[]
        {
            0x69, 0x01
        };

        private const int ProtocolVersion = 2;
        // Static, so it is shared by every instance of the service and kept between calls.
        private static bool IsAidSelected = false;

        public override byte[] ProcessCommandApdu(byte[] commandApdu, Bundle extras)
        {
            //Token ID not set, return
            if (!App.Settings.IsActive)
            {
                return COMMAND_NOT_ACCEPTED_INACTIVE_STATE;
            }

            if (string.IsNullOrEmpty(App.Settings.Barcode))
            {
                return COMMAND_NOT_ACCEPTED_INACTIVE_STATE;
            }

            try
            {
                string commandAPDUHex = string.Join("", Array.ConvertAll(commandApdu, b => b.ToString("X2")));

                // Is this a command to select an AID?
                if (commandApdu.Length >= SELECT_AID_HEADER.Length &&
                    commandApdu.Take(SELECT_AID_HEADER.Length)
                    .SequenceEqual(SELECT_AID_HEADER))
                {
                    //Check if enough data in the commandAPDU to read it
                    if (commandApdu.Length >= SELECT_AID_HEADER.Length + 8)
                    {
                        // These 8 bytes are an AID length byte, the 6 AID bytes and a final byte
                        // giving how many response bytes are requested.
                        var commandData = commandApdu.Skip(SELECT_AID_HEADER.Length)
                            .Take(8).ToArray();
                        // Get the length of the AID to check
                        if (commandData[0] == 0x06)
                        {
                            // Is this a AID we support?
                            if (commandData.Skip(1)  // Skip over the first byte that is just the size of the AID
                                .Take(6)             // AID length is 6
                                .ToArray()           // Need the data as an array for SequenceEquals()
                                .SequenceEqual(AID_NUMBER))
                            {
                                IsAidSelected = true;
                                // Example: 00 A4 04 00 06 A0 00 00 07 63 02 05 gives 5, so the
                                // reply is 00 00 00 00 02 90 00.
                                var lengthRequested = commandData[7];
                                if (lengthRequested > 0)
                                {
                                    var blankData = new byte[lengthRequested];
                                    Array.Fill(blankData, (byte)0x00);

                                    // The protocol version always sits in the last byte of the
                                    // requested block, with zeros before it.
                                    blankData[lengthRequested - 1] = ProtocolVersion;

                                    return blankData.Concat(SELECT_OK_SW).ToArray();
                                }
                                else
                                {
                                    // When no response bytes are requested (0), only the OK status
                                    // word is sent.
                                    return SELECT_OK_SW;
                                }
                            }
                            else
                            {
                                return AID_WRONG;
                            }
                        }
                        else
                        {
                            return AID_WRONG;
                        }
                    }
                    else
                    {
                        return AID_WRONG;
                    }
                }
                else if (IsAidSelected)
                {
                    int pos = GET_NFCID.Length;
                    // The command must be strictly longer than its four header bytes, so a bare
                    // four-byte GET falls through and clears the selection.
                    if (commandApdu.Length > pos && commandApdu.Take(pos).ToArray().SequenceEqual(GET_NFCID))
                    {
                        // The barcode is generated fresh on every request and sent as ASCII bytes
                        // followed by 90 00.
                        return Encoding.ASCII.GetBytes(App.BarcodeService.GenerateBarcodeString()).Concat(SELECT_OK_SW).ToArray();
                    }
                    else
                    {
                        IsAidSelected = false;
                    }
                }
                return UNKNOWN_CMD_SW;
            }
            catch
            {
                return UNKNOWN_CMD_SW;
            }
        }

        // Nothing is reset here, so IsAidSelected keeps its value across deactivation until a
        // later command changes it.
        public override void OnDeactivated(DeactivationReason reason)
        {
            
        }
    }
}

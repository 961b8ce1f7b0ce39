/*
 * Reads an NFC tag passed in as an object and turns it into a MediumNFCInfo that says what kind of
 * door medium it is. GetCardData chooses a path from the tag's tech list. IsoDep tags take the
 * bank-card path, Mifare Classic and Ultralight tags take their own paths, and any other tag
 * becomes a Brelok carrying only its UID token. Each connecting path opens the matching Android
 * tech and wraps its calls in an HdwReader. It registers that reader with the Cards library, lets
 * CardReader.WaitNewCard drive the exchange, then closes the tech. A flag checked under a lock
 * keeps two reads from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Nfc;
using Android.Nfc.Tech;
using Java.IO;
using Java.Lang;
using Java.Util;
using Cyvito.Cards;
using Cyvito.Helpers;
using Cyvito.Models;
using Cyvito.Services;
using Cyvito.Services.Nfc;
using Exception = System.Exception;

namespace Cyvito.Droid.Services.Nfc
{
    public class NfcCardAlg : INfcCardAlg
    {
        private readonly object _lock = new object();
        /// <summary>
        /// True while a GetCardData call is between its guard check and its finally block; a call
        /// that finds it set returns null at once instead of waiting.
        /// </summary>
        private bool _lockFlag;
        public async Task<MediumNFCInfo> GetCardData(object oTag)
        {
            lock (_lock)
            {
                // Check and set happen under the lock, so two overlapping calls cannot both see
                // false and only the first one proceeds.
                if (!_lockFlag)
                {
                    _lockFlag = true;
                }
                else
                {
                    // Returned before the try, so the finally does not clear the flag that belongs
                    // to the call still running.
                    return null;
                }
            }

            try
            {
                Android.Nfc.Tag tag = (Android.Nfc.Tag)oTag;
                string[] techList = tag.GetTechList();

                // Order matters because one tag can list several techs: IsoDep is tested first, so
                // a tag exposing both IsoDep and MifareClassic takes the bank-card path.
                if (techList.Contains(NfcTechNames.IsoDep))
                {
                    return await GetBankCard(tag);
                }

                if (techList.Contains(NfcTechNames.MifareClassic))
                {
                    return await GetMifareClassic(tag);
                }

                if (techList.Contains(NfcTechNames.MifareUltralight))
                {
                    return await GetMifareUltralight(tag);
                }
                // Fallback for tags with none of the three techs, for example a plain NfcA or NfcB
                // tag; no connection is made.
                return GetBrelok(tag);
            }
            finally
            {
                // Cleared after every path, including thrown exceptions such as the model
                // TagLostException, so the next tag can be read.
                _lockFlag = false;

            }
        }

        /// <summary>
        /// Raw UID as Android reports it, without the protocol prefix and SAK suffix that
        /// GetUIDToken adds.
        /// </summary>
        public byte[] GetTagId(object oTag)
        {
            Android.Nfc.Tag tag = (Android.Nfc.Tag)oTag;
            return tag.GetId();
        }

        /// <summary>
        /// Опрашивает указанную карту из списка доступных по первым четырём байтам id карты в hex формате
        /// </summary>
        /// <param name="tag">Карта, к которой подключились</param>
        /// <returns>Первые четыре байта id карты в hex формате</returns>
        private string GetUIDTokenString(Android.Nfc.Tag tag)
        {
            // Lower-case hex of the whole token built by GetUIDToken, for example 18 hex
            // characters for a 9-byte token.
            return ByteArrayHelper.BytesToHex(GetUIDToken(tag)).ToLower();
        }

        /// <summary>
        /// Опрашивает указанную карту из списка доступных по первым четырём байтам id карты
        /// </summary>
        /// <param name="tag">Карта, к которой подключились</param>
        /// <returns>Первые четыре байта id карты</returns>
        private byte[] GetUIDToken(Android.Nfc.Tag tag)
        {
            // Stays 0 for NfcB tags, so their token ends with a zero byte.
            short sak = 0;
            byte protocol;
            if (tag.GetTechList().Contains(NfcTechNames.NfcA))
            {
                var nfcA = NfcA.Get(tag);
                sak = nfcA.Sak;

                // Marker that becomes the token's first byte: 0x41 for NfcA, 0x42 for NfcB.
                protocol = 0x41;
            }
            else
            if (tag.GetTechList().Contains(NfcTechNames.NfcB))
            {
                protocol = 0x42;
            }
            else
            {
                // Tags with neither NfcA nor NfcB get no token; GetBrelok checks for this null
                // before building the hex string.
                return null;
            }

            byte[] token = tag.GetId();
            byte[] protocolPrefix = { protocol };
            byte[] sakBytes = { (byte)sak };

            // A 4-byte UID is left-padded with three zero bytes to 7 bytes, so 4- and 7-byte UIDs
            // both give a 9-byte token; for example UID 01 02 03 04 on NfcA with SAK 08 gives 41
            // 00 00 00 01 02 03 04 08, while other UID lengths are kept as they are.
            if (token.Length == 4)
            {
                token = Cyvito.Helpers.ByteArrayHelper.ConcatArrays(new byte[][] { new byte[3], Arrays.CopyOf(token, token.Length) });
            }

            byte[] prefixedUid = Cyvito.Helpers.ByteArrayHelper.ConcatArrays(new byte[][] { Arrays.CopyOf(protocolPrefix, protocolPrefix.Length), Arrays.CopyOf(token, token.Length) });
            // Final layout is the protocol byte, then the possibly padded UID, then the low byte
            // of SAK.
            byte[] fullToken = Cyvito.Helpers.ByteArrayHelper.ConcatArrays(new byte[][] { prefixedUid, Arrays.CopyOf(sakBytes, sakBytes.Length) });

            return fullToken;
        }


        /// <summary>
        /// Reads an IsoDep tag as a bank card through the Cards library and classes it as BankCard,
        /// Brelok or UnknownType; tag loss is rethrown as the model TagLostException, and any other
        /// failure during the read still returns the object as UnknownType.
        /// </summary>
        private async Task<MediumNFCInfo> GetBankCard(Android.Nfc.Tag tag)
        {
            try
            {
                using IsoDep tech = IsoDep.Get(tag);
                MediumNFCInfo mediumInfo = new MediumNFCInfo();
                mediumInfo.UID = GetUIDTokenString(tag);

                try
                {
                    string[] techList = tag.GetTechList();
                    var mi = new MediumInfo();

                    // Unlike the Mifare paths, the library gets the 9-byte prefixed token here
                    // rather than the raw tag ID.
                    mi.Uid = GetUIDToken(tag);
                    short sak = 0;
                    if (tag.GetTechList().Contains(NfcTechNames.NfcA))
                    {
                        var nfcA = NfcA.Get(tag);

                        sak = nfcA.Sak;
                        mi.Sak = (byte)sak;
                        // BitConverter combines the two ATQA bytes, so their order in the ushort
                        // follows the platform's byte order.
                        mi.Atqa = BitConverter.ToUInt16(nfcA.GetAtqa(), 0);
                    }

                    if (tag.GetTechList().Contains(NfcTechNames.NfcB))
                    {
                        // For NfcB the tag ID is stored as the PUPI; a tag listing both NfcA and
                        // NfcB gets both sets of fields.
                        mi.Pupi = tag.GetId();
                    }

                    mi.Protocol = techList.Contains(NfcTechNames.NfcA) ? WlProtocolType.TypeA : techList.Contains(NfcTechNames.NfcB) ? WlProtocolType.TypeB : WlProtocolType.Unknown;

                    // Connect must come before any Transceive, and every command from the library
                    // goes through Transceive via the delegate below; the 6000 ms timeout applies
                    // to each transceive.
                    tech.Connect();
                    tech.SetTimeout(6000);

                    HdwReader hdwReader = new HdwReader();
                    hdwReader.MediumInfo = mi;
                    // Only the transparent-command delegate is set, so this reader can exchange
                    // APDUs but has no Mifare block or sector functions.
                    hdwReader.SendTransparentCommandFunction = x => { return tech.Transceive(x); };

                    var availableReaders = new List<IHdwReader>();
                    availableReaders.Add(hdwReader);

                    // Hands the single reader to the Cards library before a CardReader is created
                    // on it.
                    Cyvito.Cards.Cards.ListReaders(availableReaders, new ReaderLogger());

                    CardReader cReader = new CardReader(hdwReader, 0, "");

                    // Blocks for up to 6000 ms while the library reads the card; the result
                    // carries the status, the keys and any card details.
                    mediumInfo.CardReadInfo = cReader.WaitNewCard(6000);

                    if (mediumInfo.CardReadInfo.AdditionalCardInfo != null)
                    {
                        // PAN and ExpDate are filled only when the library returned
                        // AdditionalCardInfo, and ExpDate is built from the BankCardInfo's Year
                        // and Month.
                        mediumInfo.PAN = mediumInfo.CardReadInfo.AdditionalCardInfo.PrintNumber;
                        mediumInfo.ExpDate = (mediumInfo.CardReadInfo.AdditionalCardInfo as BankCardInfo).Year + (mediumInfo.CardReadInfo.AdditionalCardInfo as BankCardInfo).Month;
                    }

                    if (mediumInfo.PAN != null && mediumInfo.ExpDate != null)
                    {
                        mediumInfo.MediumType = (int)DoorMediumType.BankCard;
                        mediumInfo.PAN = mediumInfo.PAN;
                        mediumInfo.ExpDate = mediumInfo.ExpDate;
                    }
                    else
                    {
                        // Without bank data, a successful read whose key is a UidCard counts as a
                        // Brelok; anything else is UnknownType.
                        if (mediumInfo.CardReadInfo.Status == CardReadStatus.Successfull
                            && mediumInfo.CardReadInfo.Key?.IdType == KeyIdType.UidCard)
                        {
                            mediumInfo.UID = GetUIDTokenString(tag);
                            mediumInfo.MediumType = (int)DoorMediumType.Brelok;
                        }
                        else
                        {
                            mediumInfo.MediumType = (int)DoorMediumType.UnknownType;
                        }
                    }
                }
                catch (Android.Nfc.TagLostException ex)
                {
                    // Android's TagLostException and other Java IOExceptions are both rethrown as
                    // the model's TagLostException, so callers see one exception type for a
                    // removed tag.
                    throw new Cyvito.Models.TagLostException(ex.Message);
                }
                catch (IOException ex)
                {
                    throw new Cyvito.Models.TagLostException(ex.Message);
                }
                catch (System.Exception)
                {
                    // Any other failure still returns the object, with the UID already set and the
                    // type UnknownType.
                    mediumInfo.MediumType = (int)DoorMediumType.UnknownType;
                }
                finally
                {
                    // Runs before the return or rethrow, so the IsoDep connection is closed on
                    // every path.
                    tech.Close();
                }

                return mediumInfo;
            }
            catch (System.Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads a Mifare Classic tag, with sector authentication and block reads delegated to
        /// Android's MifareClassic; the result is Card when the chosen key is a Cyvito key,
        /// otherwise UnknownType.
        /// </summary>
        private async Task<MediumNFCInfo> GetMifareClassic(Android.Nfc.Tag tag)
        {
            try
            {
                using MifareClassic tech = MifareClassic.Get(tag);
                MediumNFCInfo mediumInfo = new MediumNFCInfo();
                mediumInfo.UID = GetUIDTokenString(tag);

                try
                {
                    var mi = new MediumInfo();

                    // Raw tag ID, not the prefixed token that GetBankCard passes.
                    mi.Uid = tag.GetId();

                    var techList = tag.GetTechList();
                    mi.Protocol = techList.Contains(NfcTechNames.NfcA) ? WlProtocolType.TypeA : techList.Contains(NfcTechNames.NfcB) ? WlProtocolType.TypeB : WlProtocolType.Unknown;
                    short sak = 0;
                    if (tag.GetTechList().Contains(NfcTechNames.NfcA))
                    {
                        var nfcA = NfcA.Get(tag);

                        sak = nfcA.Sak;
                        mi.Sak = (byte)sak;
                        mi.Atqa = BitConverter.ToUInt16(nfcA.GetAtqa(), 0);
                    }
                    else
                    if (tag.GetTechList().Contains(NfcTechNames.NfcB))
                    {
                        var nfcB = NfcB.Get(tag);
                    }


                    // Waits one second before connecting; GetCardData's flag stays set during the
                    // wait, so other tags are ignored.
                    await Task.Delay(1000);
                    tech.Connect();

                    // Besides transceive, this reader exposes block reads and key A or key B
                    // sector authentication, and HdwReader.AuthMifareClassicSector chooses between
                    // the two.
                    HdwReader hdwReader = new HdwReader
                    {
                        MediumInfo = mi,
                        SendTransparentCommandFunction = x => { return tech.Transceive(x); },
                        ReadMifareClassicBlockFunction = blockIndex => { return tech.ReadBlock(blockIndex); },
                        AuthenticateSectorWithKeyAFunction = (sectorIndex, key) => { return tech.AuthenticateSectorWithKeyA(sectorIndex, key); },
                        AuthenticateSectorWithKeyBFunction = (sectorIndex, key) => { return tech.AuthenticateSectorWithKeyB(sectorIndex, key); }
                    };

                    var availableReaders = new List<IHdwReader>();
                    availableReaders.Add(hdwReader);

                    Cyvito.Cards.Cards.ListReaders(availableReaders, new ReaderLogger());

                    CardReader cReader = new CardReader(hdwReader, 0, "");

                    // No timeout argument here, unlike the other two paths, so the library's
                    // default applies.
                    mediumInfo.CardReadInfo = cReader.WaitNewCard();

                    // When the read ended on the device, the Cyvito key decides the type.
                    // Otherwise the library's key does.
                    var key = mediumInfo.CardReadInfo.EndRead == EndReadMethod.FromDevice ? mediumInfo.CardReadInfo.CyvitoKey : mediumInfo.CardReadInfo.Key;

                    if (key?.IdType == KeyIdType.Cyvito)
                    {
                        mediumInfo.MediumType = (int)DoorMediumType.Card;
                        // The print number always comes from CyvitoKey, even when the decision
                        // above was made from Key.
                        mediumInfo.PAN = (mediumInfo.CardReadInfo.CyvitoKey as PrintableCardInfo).PrintNumber;
                    }
                    else
                    {
                        mediumInfo.MediumType = (int)DoorMediumType.UnknownType;
                    }

                }
                catch (IOException ex)
                {
                    throw new Cyvito.Models.TagLostException(ex.Message);
                }
                finally
                {
                    tech.Close();
                }

                return mediumInfo;
            }
            catch (System.Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads a Mifare Ultralight tag, with page reads delegated to Android's MifareUltralight;
        /// a Cyvito key gives Card with its print number, and any other result gives Brelok.
        /// </summary>
        private async Task<MediumNFCInfo> GetMifareUltralight(Android.Nfc.Tag tag)
        {
            try
            {
                using MifareUltralight tech = MifareUltralight.Get(tag);
                MediumNFCInfo mediumInfo = new MediumNFCInfo();
                mediumInfo.UID = GetUIDTokenString(tag);

                try
                {
                    var mi = new MediumInfo();

                    mi.Uid = tag.GetId();
                    var techList = tag.GetTechList();
                    mi.Protocol = techList.Contains(NfcTechNames.NfcA) ? WlProtocolType.TypeA : techList.Contains(NfcTechNames.NfcB) ? WlProtocolType.TypeB : WlProtocolType.Unknown;
                    short sak = 0;
                    if (tag.GetTechList().Contains(NfcTechNames.NfcA))
                    {
                        var nfcA = NfcA.Get(tag);

                        sak = nfcA.Sak;
                        mi.Sak = (byte)sak;
                        mi.Atqa = BitConverter.ToUInt16(nfcA.GetAtqa(), 0);
                    }
                    else
                    if (tag.GetTechList().Contains(NfcTechNames.NfcB))
                    {
                        var nfcB = NfcB.Get(tag);
                    }

                    await Task.Delay(1000);

                    tech.Connect();

                    // Page reads go through ReadPages, which returns four pages (16 bytes)
                    // starting at the given page.
                    HdwReader hdwReader = new HdwReader
                    {
                        MediumInfo = mi,
                        SendTransparentCommandFunction = x => { return tech.Transceive(x); },
                        ReadMifareUltralightBlockFunction = pageNum => { return tech.ReadPages(pageNum); }
                    };

                    var availableReaders = new List<IHdwReader>();
                    availableReaders.Add(hdwReader);

                    Cyvito.Cards.Cards.ListReaders(availableReaders, new ReaderLogger());

                    CardReader cReader = new CardReader(hdwReader, 0, "");

                    mediumInfo.CardReadInfo = cReader.WaitNewCard(6000);

                    // Only Key is checked here, not the EndRead-based choice used for Mifare
                    // Classic.
                    if (mediumInfo.CardReadInfo.Key?.IdType == KeyIdType.Cyvito)
                    {
                        mediumInfo.MediumType = (int)DoorMediumType.Card;
                        mediumInfo.PAN = ((PrintableCardInfo)mediumInfo.CardReadInfo.CyvitoKey).PrintNumber;
                    }
                    else
                    {
                        // Unlike the Classic path, a non-Cyvito Ultralight tag is classed as
                        // Brelok rather than UnknownType.
                        mediumInfo.MediumType = (int)DoorMediumType.Brelok;
                    }

                }
                catch (IOException ex)
                {
                    throw new Cyvito.Models.TagLostException(ex.Message);
                }
                finally
                {
                    tech.Close();
                }

                return mediumInfo;
            }
            catch (System.Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Makes no connection; the UID is null for tags with neither NfcA nor NfcB.
        /// </summary>
        private MediumNFCInfo GetBrelok(Android.Nfc.Tag tag)
        {
            return new MediumNFCInfo { UID = GetUIDToken(tag) == null ? null : GetUIDTokenString(tag), MediumType = (int)DoorMediumType.Brelok };
        }
    }

    /// <summary>
    /// Lets the Cards library drive an already connected Android tag through delegates, while its
    /// device members give fixed answers: always open and initialised, with no devices; only the
    /// delegates the creator set can be invoked, since an unset one is null when called.
    /// </summary>
    public class HdwReader : IHdwReader
    {
        /// <summary>
        /// WaitForTag returns this as it is, so it must be set before the library waits for a tag.
        /// </summary>
        public MediumInfo MediumInfo;
        public Func<byte[], byte[]> SendTransparentCommandFunction;

        public Func<int, byte[]> ReadMifareUltralightBlockFunction;

        public Func<int, byte[]> ReadMifareClassicBlockFunction;

        public Func<int, byte[], bool> AuthenticateSectorWithKeyAFunction;

        public Func<int, byte[], bool> AuthenticateSectorWithKeyBFunction;


        public void Indicate(object deviceId, IndicationStatus status, bool silent)
        {
        }

        public bool InitializeReader(object deviceId, bool IsEnv)
        {
            return true;
        }

        public bool IsOpen(object deviceId)
        {
            return true;
        }

        public bool SendTransparentCommand(object deviceId, byte[] command, out byte[] reply)
        {
            // Always reports success; a failed transceive surfaces as the exception thrown by the
            // delegate rather than as a false return.
            reply = SendTransparentCommandFunction(command);
            return true;
        }

        public MediumInfo WaitForTag(object deviceId, int timeout)
        {
            // Ignores the timeout and returns immediately, since the tag is already present when
            // this reader is built.
            return MediumInfo;
        }

        public string Name => "Name1";
        public bool IsSerialConnection => true;

        public bool AuthMifareClassicSector(object deviceId, MfClassicKeyType keyType, byte sectorNo, byte[] key)
        {
            // Any key type other than TypeA is authenticated as key B.
            return keyType == MfClassicKeyType.TypeA? AuthenticateSectorWithKeyAFunction(sectorNo, key) :
                AuthenticateSectorWithKeyBFunction(sectorNo, key);
        }

        public ReaderDeviceInstance? GetDevice(string port)
        {
            return null;
        }

        public ReaderDeviceInstance[] GetDevices()
        {
            return new ReaderDeviceInstance[0];
        }

        public bool ReadMifareClassicBlock(object deviceId, uint blockNo, out byte[] block)
        {
            // The unsigned block number is cast to int for Android's ReadBlock, which returns one
            // 16-byte block.
            block = ReadMifareClassicBlockFunction((int)blockNo);
            return true;
        }

        public bool ReadMifareUltralightBlock(object deviceId, byte pageNo, out byte[] block)
        {
            block = ReadMifareUltralightBlockFunction(Convert.ToInt32(pageNo));
            return true;
        }

        public void SetIndicationMode(object deviceId, IndicationMode mode)
        {
        }
    }
}

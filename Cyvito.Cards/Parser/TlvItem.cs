/*
 * Parses BER-TLV style bytes into a tree of TlvItem nodes and builds default terminal values for
 * given tags. The public constructor wraps the whole buffer under a pseudo tag that counts as
 * constructed, so Init immediately runs Parse. Parse walks the bytes as tag, length and value,
 * creates one child per element, and recurses through Init into constructed children. With
 * hasValue false the input holds only tags and lengths, and each child gets a zero-filled value of
 * the declared length. Find searches the resulting tree, ToString dumps it, and ConstructValue
 * produces a value of a requested length for a tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Cyvito.Cards.Parser
{
    internal class TlvItem
    {
        // Terminal Transaction Qualifiers (TTQ).
        const uint TERMINAL_TRANSACTION_QUALIFIERS_0x9f66 = 0x9f66;
        // Terminal country code.
        const uint TERMINAL_COUNTRY_CODE_0x9f1a = 0x9f1a;
        // Transaction Currency Code – ISO4217.
        const uint TRANSACTION_CURRENCY_CODE_0x5f2a = 0x5f2a;
        // Transaction Date.
        const uint TRANSACTION_DATE_0x9a = 0x9a;
        // Transaction Type.
        const uint TRANSACTION_TYPE_0x9c = 0x9c;
        // Amount Authorised (numeric).
        const uint AMOUNT_AUTHORISED_NUMERIC_0x9f02 = 0x9f02;
        // Terminal type.
        const uint TERMINAL_TYPE_0x9f35 = 0x9f35;
        // Terminal Capabilities.
        const uint TERMINAL_CAPABILITIES_0x9f33 = 0x9f33;
        // Additional Terminal Capabilities.
        const uint ADDITIONAL_TERMINAL_CAPABILITIES_0x9f40 = 0x9f40;
        // DS Requested Operator ID.
        const uint DS_REQUESTED_OPERATOR_ID_0x9f5c = 0x9f5c;
        // Unpredictable number.
        const uint UNPREDICTABLE_NUMBER_0x9f37 = 0x9f37;
        // Unpredictable Number Numeric.
        const uint UNPREDICTABLE_NUMBER_NUMERIC_0x9f6a = 0x9f6a;

        // Тэг верхнего уровня
        const uint TAG_TOPLEVEL = 0xffff;
        // Признак конструктора тега
        const byte CONSTRUCTED_BIT = 0x20;
        // Маска тега с несколькими байтами
        const byte MULTIBYTE_TAG_MASK = 0x1F;
        // Признак, что после байта тега идет второй байт
        const byte NEXT_BYTE = 0x80;

        // TLV id.
        private uint _mTag = 0;
        // TLV value or child array.
        private byte[] _mValue;
        // TLV children.
        private TlvItem[] _mChildren = null;

        // Признак, что тег верный
        private bool _bValid = false;

        /// <summary>
        /// Leaves the tag at zero and the value null. Parse pairs this constructor with Init; any
        /// other caller needs Assign before Length, Parse or ToString will work.
        /// </summary>
        public TlvItem()
        {
        }

        /// <summary>
        /// Wraps the whole buffer as the value of pseudo tag 0xFFFF. Its leading byte 0xFF has the
        /// constructed bit 0x20 set, so parsing always runs and IsValid reports the result.
        /// </summary>
        public TlvItem(byte[] value, bool hasValue)
        {
            Init(value, TAG_TOPLEVEL, hasValue);
        }

        /// <summary>
        /// Primitive tags are always valid. Constructed tags are valid only when Parse succeeds on
        /// their own value, which makes validation recursive.
        /// </summary>
        private bool Init(byte[] value, uint tag, bool hasValue)
        {
            _mTag = tag;
            _mValue = value;
            _bValid = (IsConstructed && Parse(hasValue)) || !IsConstructed;
            return _bValid;
        }

        public uint Tag
        {
            get
            {
                return _mTag;
            }
        }

        public byte[] Value
        {
            get
            {
                return _mValue;
            }
        }

        public bool IsValid
        {
            get
            {
                return _bValid;
            }
        }

        public TlvItem[] Children
        {
            get
            {
                return _mChildren;
            }
        }

        public int Length
        {
            get
            {
                return _mValue.Length;
            }
        }

        /// <summary>
        /// Tests bit 0x20 of the leading tag byte. For example, 0x6F has the bit set and is
        /// constructed, while 0x9F66 reduces to 0x9F, which lacks it.
        /// </summary>
        public bool IsConstructed
        {
            get
            {
                return ((GetFirstTagByte(_mTag) & CONSTRUCTED_BIT) != 0);
            }
        }

        /// <summary>
        /// Copies the tag, value and children by reference, so both items share the same arrays.
        /// The validity flag keeps its previous value.
        /// </summary>
        public void Assign(TlvItem item)
        {
            _mTag = item._mTag;
            _mValue = item._mValue;
            _mChildren = item._mChildren;
        }

        /// <summary>
        /// Searches depth-first in pre-order: it checks this item, then each child subtree in
        /// order. It returns the first match, or null if there is none.
        /// </summary>
        public TlvItem Find(uint tag)
        {
            if (tag == _mTag) return this;
            if (_mChildren != null)
            {
                foreach (TlvItem child in _mChildren)
                {
                    TlvItem res = child.Find(tag);
                    if (res != null) return res;
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces Children with the elements read from Value. On an error it stops, still stores
        /// the children read so far, and returns false.
        /// </summary>
        public bool Parse(bool hasValue)
        {
            bool result = true;
            uint tmpTag = 0;
            int index = 0;
            int valueLen = _mValue.Length;
            List<TlvItem> list = new List<TlvItem>();
            while (index < valueLen)
            {
                uint tag;
                // Read tag.
                if (!GetNext(index++, out tag))
                {
                    result = false;
                    break;
                }
                // Skip padding bytes.
                if ((tag == 0) || (tag == 0xff)) continue;

                // When the low five bits are all set (mask 0x1F), the tag continues. For example,
                // 0x9F is followed by 0x66, giving 0x9F66. A second byte with bit 0x80 set pulls
                // in a third byte, and a third byte with bit 0x80 set fails the parse, so
                // four-byte tags are rejected.
                if (TagHasMultipleBytes(tag))
                {
                    // Read second byte of tag.
                    tag <<= 8;
                    if (!GetNext(index++, out tmpTag))
                    {
                        result = false;
                        break;
                    }
                    tag |= tmpTag;
                    if (TagHasAnotherByte(tag))
                    {
                        // Read third byte of tag.
                        tag <<= 8;
                        if (!GetNext(index++, out tmpTag))
                        {
                            result = false;
                            break;
                        }
                        tag |= tmpTag;
                    }
                    // Не может быть, чтобы тэг занимал 4 байта
                    if (TagHasAnotherByte(tag))
                    {
                        result = false;
                        break;
                    }
                }

                // Get next TLV data len.
                if (!GetNext(index++, out tmpTag))
                {
                    result = false;
                    break;
                }
                // A length byte below 0x80 is the length itself. Otherwise its low bits count the
                // big-endian length bytes that follow, up to three. For example, 0x82 0x01 0x00
                // gives 256, and 0x84 fails.
                uint valLen = tmpTag;
                if (valLen >= NEXT_BYTE)
                {
                    uint numBytes = (uint)(valLen & ~(NEXT_BYTE));
                    if (numBytes > 3)
                    {
                        result = false;
                        break;
                    }

                    valLen = 0;
                    for (int i = 0; i < numBytes; i++)
                    {
                        valLen <<= 8;
                        if (!GetNext(index++, out tmpTag))
                        {
                            result = false;
                            break;
                        }
                        valLen |= tmpTag;
                    }
                }

                // Create and init TLV item.
                byte[] value;
                // With values present, the bytes are sliced from the buffer. Without them, the
                // input carries only tag and length, so the child receives a zero-filled array of
                // the declared length.
                if (hasValue)
                {
                    // A declared length longer than the remaining bytes stops the parse with an
                    // error.
                    if (index + valLen > valueLen)
                    {
                        result = false;
                        break;
                    }
                    value = _mValue.Skip(index).Take((int)valLen).ToArray();
                }
                else
                {
                    value = Enumerable.Repeat((byte)0, (int)valLen).ToArray();
                }
                TlvItem item = new TlvItem();
                // Init recurses into constructed children. When values are present, an invalid
                // child fails the whole parse; without values, child validity is ignored.
                item.Init(value, tag, hasValue);
                if (hasValue && !item.IsValid)
                {
                    result = false;
                    break;
                }
                list.Add(item);
                // The cursor moves past the value bytes only when values are present, because
                // otherwise the input contains none.
                index += (hasValue) ? item.Length : 0;
            }
            _mChildren = list.ToArray();
            return result;
        }

        /// <summary>
        /// Renders the tree with one line per item, indented one space per depth level.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Print(0, sb);
            return sb.ToString();
        }

        void Print(int lvl, StringBuilder sb)
        {
            for (int i = 0; i < lvl; i++)
                sb.Append(" ");
            // For a primitive child at depth one this prints, for example, " [9F66] F620C000
            // (valid = True )".
            sb.AppendFormat("[{0}] ", _mTag.ToString("X2"));
            foreach (byte b in Value)
                sb.Append(b.ToString("X2"));
            sb.AppendFormat(" (valid = {0} )", _bValid);
            sb.AppendLine();
            if (_mChildren != null)
            {
                foreach (TlvItem ti in _mChildren)
                {
                    ti.Print(lvl + 1, sb);
                }
            }
        }

        /// <summary>
        /// Reads the byte at index as an unsigned value. It returns false past the end, so callers
        /// can stop instead of throwing.
        /// </summary>
        private bool GetNext(int index, out uint tag)
        {
            tag = 0;
            if (index >= _mValue.Length) return false;
            tag = ((uint)_mValue[index]) & 0xff;
            return true;
        }

        /// <summary>
        /// Shifts right one byte at a time until the value fits in a single byte, yielding the
        /// leading tag byte. For example, 0x9F66 gives 0x9F and 0xFFFF gives 0xFF.
        /// </summary>
        private uint GetFirstTagByte(uint tag)
        {
            for (int i = 0; (i < 4) && (tag > 0xff); i++)
                tag >>= 8;
            return tag;
        }

        private bool TagHasMultipleBytes(uint tag)
        {
            return ((tag & MULTIBYTE_TAG_MASK) == MULTIBYTE_TAG_MASK);
        }

        /// <summary>
        /// Tests bit 0x80 of the lowest byte only, which is the tag byte just read.
        /// </summary>
        private bool TagHasAnotherByte(uint tag)
        {
            return ((tag & NEXT_BYTE) != 0);
        }

        /// <summary>
        /// Keeps the last two decimal digits and packs the tens into the high nibble and the units
        /// into the low nibble. For example, 47 becomes 0x47 and 123 becomes 0x23.
        /// </summary>
        public static byte Dec2Bcd(int ch)
        {
            ch %= 100;
            return (byte)(
                ((ch / 10) << 4) | (ch % 10));
        }

        /// <summary>
        /// Reverses Dec2Bcd. For example, 0x47 gives 4 * 10 + 7 = 47.
        /// </summary>
        public static byte Bcd2Dec(byte ch)
        {
            return (byte)((ch & 0xf) + 10 * (ch >> 4));
        }

        /// <summary>
        /// Builds a default terminal value for a requested tag. The result is exactly len bytes:
        /// longer defaults are cut from the front, shorter ones padded with trailing zeros.
        /// </summary>
        public static byte[] ConstructValue(uint tag, int len)
        {
            byte[] v;
            switch (tag)
            {
                case TERMINAL_TRANSACTION_QUALIFIERS_0x9f66:
                    v = new byte[] { 0xF6, 0x20, 0xC0, 0x00 };
                    break;
                case TRANSACTION_CURRENCY_CODE_0x5f2a:
                case TERMINAL_COUNTRY_CODE_0x9f1a:
                    v = new byte[] { 0x06, 0x43 };
                    break;
                case TRANSACTION_DATE_0x9a:
                    // Builds three BCD bytes from the local clock: two-digit year, month and day.
                    DateTime dt = DateTime.Now;
                    v = new byte[]
                    {
                        Dec2Bcd(dt.Year % 100),
                        Dec2Bcd(dt.Month),
                        Dec2Bcd(dt.Day)
                    };
                    break;
                case TRANSACTION_TYPE_0x9c:
                    v = new byte[] { 0x30 };
                    break;
                case AMOUNT_AUTHORISED_NUMERIC_0x9f02:
                    v = Enumerable.Repeat((byte)0, 6).ToArray();
                    break;
                case TERMINAL_TYPE_0x9f35:
                    v = new byte[] { 34 };
                    break;
                case TERMINAL_CAPABILITIES_0x9f33:
                    v = new byte[] { 0xE0, 0xA0, 0x00 };
                    break;
                case ADDITIONAL_TERMINAL_CAPABILITIES_0x9f40:
                    v = new byte[] { 0x8E, 0x00, 0xB0, 0x50, 0x05 };
                    break;
                case DS_REQUESTED_OPERATOR_ID_0x9f5c:
                    v = new byte[] { 0x73, 0x45, 0x12, 0x32, 0x15, 0x90, 0x45, 0x01 };
                    break;
                case UNPREDICTABLE_NUMBER_0x9f37:
                    // Fills exactly len bytes from the cryptographic generator, so the trimming
                    // step below leaves the result unchanged.
                    v = new byte[len];
                    using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                    {
                        rng.GetBytes(v);
                    }
                    break;
                // Unknown tags get len zero bytes.
                default:
                    v = Enumerable.Repeat((byte)0, len).ToArray();
                    break;
            }

            // Fixes the result to exactly len bytes. For example, tag 0x9F66 with len 2 returns F6
            // 20, and with len 6 returns F6 20 C0 00 00 00.
            if (len < v.Length) return v.Take(len).ToArray();
            Array.Resize(ref v, len);
            return v;
        }
    }
}

/*
 * Encodes and decodes CI application-layer MMI messages (APDUs) carried as strings of hex digits,
 * two digits per byte. Each message is a three-byte tag (six hex digits), then a length field,
 * then the payload. ApduMessageBase holds the tag and the shared helpers for lengths, embedded
 * text objects and byte-to-text conversion. Each subclass has a parsing constructor that first
 * runs the parameterless one to set its expected tag, then checks the tag in the data and reads
 * its payload fields. Its ToString override rebuilds the same hex form from its properties.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TDXGui.DataModel
{
    #region ApduMessageBase
    public class ApduMessageBase
    {
        public ApduMessageBase()
        { }

        /// <summary>
        /// Reads only the six-digit tag and ignores the rest, so the message type can be looked at
        /// before a subclass is picked; input shorter than six characters throws.
        /// </summary>
        public ApduMessageBase(string MMIData) : this()
        {
            _Tag = int.Parse(MMIData.Substring(0, 6), System.Globalization.NumberStyles.HexNumber);
        }

        protected int _Tag;
        public int Tag
        {
            get
            {
                return _Tag;
            }
        }

        /// <summary>
        /// Builds a complete text object: the text-last tag, then the length-prefixed hex of the
        /// text. An empty text gives the tag followed by length 00.
        /// </summary>
        protected string MakeText(string text)
        {
            return String.Format("{0:X6}", (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TTEXT_LAST) + AddLength(Str2HexStr(text));
        }

        /// <summary>
        /// Prefixes data, a hex string, with its length in bytes, which is half its character
        /// count. The short form is a single byte, so "414243" becomes "03414243".
        /// </summary>
        protected string AddLength(string data)
        {
            string lengthinhex;

            if ((data.Length / 2) < 127)
            {
                lengthinhex = String.Format("{0:X2}", (data.Length / 2)) + data;
            }
            else
            {
                // Long form: a first byte of 0x80 plus the number of length bytes, then the length
                // itself padded to whole bytes. 200 bytes give "81C8". 300 bytes give "12C",
                // padded to "012C", so the prefix is "82012C".
                string length;
                length = String.Format("{0:X}", data.Length / 2);
                if ((length.Length % 2) != 0)
                    length = "0" + length;
                lengthinhex = String.Format("{0:X2}", ((length.Length / 2) | 0x80)) + length + data;
            }
            return lengthinhex;
        }

        /// <summary>
        /// Expects data to start at a text object. Checks its tag and returns only the text
        /// payload, still in hex; HexStr2Str turns it into readable text, and
        /// GetAppendingDataBlocks moves past it.
        /// </summary>
        protected string GetNextTextBlock(string data)
        {
            int tag;
            tag = int.Parse(data.Substring(0, 6), System.Globalization.NumberStyles.HexNumber);
            if (tag != (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TTEXT_LAST)
                throw new Exception("Bad Tag");

            return GetNextDataBlock(data.Remove(0, 6));
        }

        /// <summary>
        /// Takes data that starts at a length field, with no tag before it, and returns exactly the
        /// payload the field announces, dropping anything after it. "03414243FF" gives "414243".
        /// With bit 0x80 set, the low seven bits give the count of length bytes, so "82012C"
        /// announces 300 bytes and 600 digits are returned. A length running past the end of the
        /// data throws.
        /// </summary>
        protected string GetNextDataBlock(string data)
        {
            string Str;
            if ((int.Parse(data.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) & 0x80) == 0)
            {
                Str = data.Substring(2, (int.Parse(data.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) * 2));
            }
            else
            {
                int octetlen;
                octetlen = int.Parse(data.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) & 0x7f;
                int length;
                length = int.Parse(data.Substring(2, (octetlen * 2)), System.Globalization.NumberStyles.HexNumber);
                Str = data.Substring(2 + (octetlen * 2), (length * 2));
            }
            return Str;
        }

        /// <summary>
        /// Counterpart of GetNextTextBlock: checks the text tag, skips the length field and the
        /// payload, and returns whatever follows, which is the next object or an empty string.
        /// Calling the two in turn walks a chain of text objects.
        /// </summary>
        protected string GetAppendingDataBlocks(string data)
        {
            string Str;
            int tag;

            tag = int.Parse(data.Substring(0, 6), System.Globalization.NumberStyles.HexNumber);
            if (tag != (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TTEXT_LAST)
                throw new Exception("Bad Tag");

            data = data.Remove(0, 6);
            if ((int.Parse(data.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) & 0x80) == 0)
            {
                int Len = int.Parse(data.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) * 2;
                Str = data.Remove(0, 2 + Len);
            }
            else
            {
                int octetlen;
                octetlen = int.Parse(data.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) & 0x7f;
                int length;
                length = int.Parse(data.Substring(2, (octetlen * 2)), System.Globalization.NumberStyles.HexNumber);
                Str = data.Remove(0, 2 + (octetlen * 2) + (length * 2));
            }
            return Str;
        }

        /// <summary>
        /// Writes each character as its code in uppercase hex, so "AB" becomes "4142".
        /// </summary>
        protected string Str2HexStr(string textStr)
        {
            StringBuilder retStr = new StringBuilder();

            for (int Ix = 0; Ix < textStr.Length; ++Ix)
            {
                retStr.Append(String.Format("{0:X2}",
                   Convert.ToInt32(textStr[Ix])));
            }
            return retStr.ToString();
        }

        /// <summary>
        /// Reverses Str2HexStr two digits at a time; a trailing odd digit is ignored because each
        /// step needs two characters.
        /// </summary>
        public static string HexStr2Str(string textStr)
        {
            StringBuilder retStr = new StringBuilder();
            for (int Ix = 0; Ix <= (textStr.Length - 2); Ix += 2)
            {
                byte val = byte.Parse(textStr.Substring(Ix, 2), System.Globalization.NumberStyles.HexNumber);
                // Bytes of 127 and above are dropped instead of mapped, so "41FF42" decodes to
                // "AB".
                if (val < 127)
                {
                    retStr.Append(Convert.ToString(Convert.ToChar(val)));
                }
            }
            return retStr.ToString();
        }
    }
    #endregion

    #region MmiMessageClose
    /// <summary>
    /// APDU application message CLOSE
    /// </summary>
    public class MmiMessageClose : ApduMessageBase
    {
        /// <summary>
        /// DelaySec starts null, so no delay byte is written unless one is set.
        /// </summary>
        public MmiMessageClose()
        {
            DelaySec = null;
            _Tag = (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TCLOSE_MMI;
        }

        public MmiMessageClose(string MMIData) : this()
        {
            int tag;

            tag = int.Parse(MMIData.Substring(0, 6), System.Globalization.NumberStyles.HexNumber);
            if (tag != (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TCLOSE_MMI)
                throw new Exception("Bad Tag");

            // The first payload byte is the close command id. Only id 1 is followed by a delay
            // byte, so any other id leaves DelaySec null.
            string Str = GetNextDataBlock(MMIData.Remove(0, 6));

            int close_mmi_cmd_id;

            close_mmi_cmd_id = int.Parse(Str.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            Str = Str.Remove(0, 2);


            if (close_mmi_cmd_id == 1)
                DelaySec = int.Parse(Str.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// Writes 01 plus the delay byte when DelaySec has a value, otherwise 00 alone. DelaySec 5
        /// gives the payload "0105" with the length "02".
        /// </summary>
        public override string ToString()
        {
            StringBuilder retStr = new StringBuilder();

            retStr.Append(String.Format("{0:X2}", DelaySec.HasValue ? 1 : 0));
            if (DelaySec != null)
            {
                retStr.Append(String.Format("{0:X2}", DelaySec.Value));
            }
            return String.Format("{0:X6}", _Tag) + AddLength(retStr.ToString());
        }

        public int? DelaySec { get; set; }
    }
    #endregion

    #region MmiEnterMenu
    /// <summary>
    /// APDU application message Enter menu
    /// </summary>
    public class MmiEnterMenu : ApduMessageBase
    {
        public MmiEnterMenu()
        {
            _Tag = (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TENTER_MENU;
        }

        /// <summary>
        /// Only the tag is checked; anything after it is ignored, since an enter-menu message
        /// carries no payload.
        /// </summary>
        public MmiEnterMenu(string MMIData) : this()
        {
            int tag;

            tag = int.Parse(MMIData.Substring(0, 6), System.Globalization.NumberStyles.HexNumber);
            if (tag != (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TENTER_MENU)
                throw new Exception("Bad Tag");
        }

        /// <summary>
        /// Always the tag followed by the zero length "00".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0:X6}", _Tag) + AddLength(String.Empty);
        }
    }
    #endregion

    #region MmiMessageEnq
    /// <summary>
    /// APDU application message Enquire
    /// </summary>
    public class MmiMessageEnq : ApduMessageBase
    {
        public MmiMessageEnq()
        {
            _Tag = (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TENQ;
        }

        public MmiMessageEnq(string MMIData) : this()
        {
            int tag;

            tag = int.Parse(MMIData.Substring(0, 6), System.Globalization.NumberStyles.HexNumber);
            if (tag != (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TENQ)
                throw new Exception("Bad Tag");

            string Str = GetNextDataBlock(MMIData.Remove(0, 6));
            // Only bit 0 of the first payload byte counts, so 0x03 also reads as blind.
            BlindAnswer = !((int.Parse(Str.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) & 0x01) == 0);
            Str = Str.Remove(0, 2);
            tag = int.Parse(Str.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);

            if (tag != 0xff)
                AnswerTextLength = tag;
            else
                AnswerTextLength = null;

            Str = Str.Remove(0, 2);
            // Whatever remains of the payload after the two leading bytes is the prompt text.
            EnqText = HexStr2Str(Str);
        }

        /// <summary>
        /// Answer type
        /// 0 = visible answer
        /// 1 = blind answer
        /// </summary>
        public bool BlindAnswer { get; set; }

        /// <summary>
        /// String to be displayed when requsting answer.
        /// Max 253 characters in the string.
        /// </summary>
        public string EnqText { get; set; }

        /// <summary>
        /// Expected answer or secret answer length in bytes.
        /// Null = unknown answer length
        /// Max value for a known length is 254.
        /// </summary>
        public int? AnswerTextLength { get; set; }

        /// <summary>
        /// Reverses the parser, writing a null AnswerTextLength as FF. BlindAnswer true, length 4
        /// and text "PIN" give the payload "010450494E" with length "05".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0:X6}", _Tag) + AddLength(
                String.Format("{0:X2}", BlindAnswer ? 1 : 0) +
                String.Format("{0:X2}", AnswerTextLength.HasValue ? AnswerTextLength.Value : 0xff) +
                Str2HexStr(EnqText));
        }
    }
    #endregion

    #region MmiMessageAnsw
    /// <summary>
    /// APDU application message Answer
    /// </summary>
    public class MmiMessageAnsw : ApduMessageBase
    {
        private string _AnswerText;
        private bool _Answer;

        public string AnswerText
        {
            get
            {
                return _AnswerText;
            }
            set
            {
                _AnswerText = value;
            }
        }

        /// <summary>
        /// Setting Answer to false also empties AnswerText, so a declined answer never carries
        /// text; setting it to true leaves AnswerText as it was.
        /// </summary>
        public bool Answer
        {
            get
            {
                return _Answer;
            }
            set
            {
                _Answer = value;
                if (_Answer == false)
                    AnswerText = string.Empty;
            }
        }

        public MmiMessageAnsw()
        {
            _Tag = (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TANSW;
        }

        public MmiMessageAnsw(string MMIData) : this()
        {
            int tag;

            tag = int.Parse(MMIData.Substring(0, 6), System.Globalization.NumberStyles.HexNumber);
            if (tag != (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TANSW)
                throw new Exception("Bad Tag");

            string Str = GetNextDataBlock(MMIData.Remove(0, 6));
            // Only a first byte of exactly 1 counts as an answer. Any other value is read as no
            // answer and leaves the text empty.
            _Answer = int.Parse(Str.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) == 1;
            Str = Str.Remove(0, 2);
            _AnswerText = string.Empty;

            if (_Answer == true)
                _AnswerText = HexStr2Str(Str);
        }

        /// <summary>
        /// Writes 01 or 00, then the text; Answer true with text "12" gives the payload "013132".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0:X6}", _Tag) + AddLength(
                String.Format("{0:X2}", _Answer ? 1 : 0) +
                Str2HexStr(_AnswerText));
        }
    }
    #endregion

    #region MmiMessageMenu
    /// <summary>
    /// APDU application message Menu
    /// </summary>
    public class MmiMessageMenu : ApduMessageBase
    {
        /// <summary>
        /// ChoiceList is created here so that both the parsing constructor and callers can add to
        /// it straight away.
        /// </summary>
        public MmiMessageMenu()
        {
            _Tag = (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TMENU_LAST;
            ChoiceList = new List<string>();
        }

        public MmiMessageMenu(string MMIData) : this()
        {
            int tag;

            tag = int.Parse(MMIData.Substring(0, 6), System.Globalization.NumberStyles.HexNumber);
            if (tag != (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TMENU_LAST)
                throw new Exception("Bad Tag");

            // Payload layout: a choice count byte, then the title, subtitle and bottom text
            // objects, then one text object for each choice.
            string Str = GetNextDataBlock(MMIData.Remove(0, 6));
            int select_item_ix;
            select_item_ix = int.Parse(Str.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            Str = Str.Remove(0, 2);

            TitleText = HexStr2Str(GetNextTextBlock(Str));
            Str = GetAppendingDataBlocks(Str);
            SubTitleText = HexStr2Str(GetNextTextBlock(Str));
            Str = GetAppendingDataBlocks(Str);
            BottomText = HexStr2Str(GetNextTextBlock(Str));
            Str = GetAppendingDataBlocks(Str);

            ChoiceList.Clear();

            // A count of 0xFF is read as no choices. Any other count reads that many text objects,
            // and the parse throws if fewer are present.
            if (select_item_ix != 0xff)
            {
                // Get choises.
                for (int Ix = 0; Ix < select_item_ix; ++Ix)
                {
                    ChoiceList.Add(HexStr2Str(GetNextTextBlock(Str)));
                    Str = GetAppendingDataBlocks(Str);
                }
            }
        }

        /// <summary>
        /// An empty ChoiceList is written as count FF, which the parser reads back as no choices. A
        /// title of "A" gives a first text object of the text tag plus "0141".
        /// </summary>
        public override string ToString()
        {
            StringBuilder Str = new StringBuilder();

            Str.Append(String.Format("{0:X2}", ChoiceList.Count == 0 ? 0xff : ChoiceList.Count));
            Str.Append(MakeText(TitleText));
            Str.Append(MakeText(SubTitleText));
            Str.Append(MakeText(BottomText));
            if (ChoiceList != null)
            {
                foreach (string item in ChoiceList)
                {
                    Str.Append(MakeText(item));
                }
            }

            return String.Format("{0:X6}", _Tag) + AddLength(Str.ToString());
        }

        public string TitleText { get; set; }
        public string SubTitleText { get; set; }
        public string BottomText { get; set; }
        public List<string> ChoiceList { get; set; }
    }
    #endregion

    #region MmiMessageMenuAnsw
    /// <summary>
    /// APDU application message Menu Answer
    /// </summary>
    public class MmiMessageMenuAnsw : ApduMessageBase
    {
        private int _SelectedMenu;

        /// <summary>
        /// Bounded to one byte, 0 to 255, because ToString writes it as two hex digits.
        /// </summary>
        public int SelectedMenu
        {
            get
            {
                return _SelectedMenu;
            }

            set
            {
                if ((value < 0) || (value > 255))
                    throw new ArgumentOutOfRangeException("SelectedMenu out of range");

                _SelectedMenu = value;
            }
        }

        public MmiMessageMenuAnsw()
        {
            _Tag = (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TMENU_ANSW;
        }

        public MmiMessageMenuAnsw(string MMIData) : this()
        {
            int tag;

            tag = int.Parse(MMIData.Substring(0, 6), System.Globalization.NumberStyles.HexNumber);
            if (tag != (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TMENU_ANSW)
                throw new Exception("Bad Tag");

            string Str = GetNextDataBlock(MMIData.Remove(0, 6));
            // The whole payload is read as one number, so it must be a single byte; a two-byte
            // payload such as "0102" gives 258 and the setter throws.
            SelectedMenu = int.Parse(Str, System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// SelectedMenu 3 gives the tag followed by "0103".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0:X6}", _Tag) + AddLength(
                String.Format("{0:X2}", SelectedMenu));
        }
    }
    #endregion
}

/*
 * Converts a menu-list message between its hex-string form and its fields. Parsing checks the
 * 6-digit hex tag and reads an element count. It then reads the title, subtitle and bottom texts,
 * followed by that many item texts, and the base-class block helpers advance through the data
 * after each read. ToString writes the same sequence in the same order and passes the body to
 * AddLength behind the tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TDXGui.DataModel
{
    public class MmiMessageMenuList : ApduMessageBase
    {
        public string TitleText { get; set; }
        public string SubTitleText { get; set; }
        public string BottomText { get; set; }
        public List<string> TextList { get; set; }

        public MmiMessageMenuList()
        {
            _Tag = (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TLIST_LAST;
            TextList = new List<String>();
        }

        public MmiMessageMenuList(string MMIData)
            : this()
        {
            // The first six characters are parsed as a hex tag. Any tag other than this message's
            // own tag throws, so the input must start with the tag itself.
            int Tag = int.Parse(MMIData.Substring(0, 6), System.Globalization.NumberStyles.HexNumber);
            if (Tag != (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TLIST_LAST)
                throw new Exception("Bad Tag");

            string Data = GetNextDataBlock(MMIData.Remove(0,6));
            // The count is the first two hex digits of the data block. The value 0xFF means no
            // items, which matches ToString writing "FF" for an empty list.
            int NoElements=int.Parse(Data.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            Data = Data.Remove(0, 2);

            // The fixed order is title, subtitle, bottom text, then items. Each step decodes one
            // text block and then moves Data past it, so reordering these calls would shift every
            // later field.
            TitleText = HexStr2Str(GetNextTextBlock(Data));
            Data = GetAppendingDataBlocks(Data);

            SubTitleText = HexStr2Str(GetNextTextBlock(Data));
            Data = GetAppendingDataBlocks(Data);

            BottomText = HexStr2Str(GetNextTextBlock(Data));
            Data = GetAppendingDataBlocks(Data);

 
            TextList.Clear();
            if(NoElements!=0xFF)
            {
                for (int i = 0; i < NoElements;i++)
                {
                    TextList.Add(HexStr2Str(GetNextTextBlock(Data)));
                    Data = GetAppendingDataBlocks(Data);
                
                }
            }
        }

        public override string ToString()
        {
            StringBuilder Data = new StringBuilder();

            // For example, three items give "03", and an empty list gives "FF", not "00".
            Data.Append(String.Format("{0:X2}", TextList.Count==0 ? 0xFF : TextList.Count));

            Data.Append(MakeText(TitleText));
            Data.Append(MakeText(SubTitleText));
            Data.Append(MakeText(BottomText));

            if(TextList.Count>0)
            {
                foreach(string LineText in TextList)
                {
                    Data.Append(MakeText(LineText));
                }
            }
            
            // The tag is written as six uppercase hex digits, zero-padded, and placed in front of
            // the length-wrapped body.
            return String.Format("{0:X6}", _Tag) + AddLength(Data.ToString());
        }
    }
}

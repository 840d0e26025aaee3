/*
 * Wraps one MMI message held as a hex string and turns it on demand into the matching typed
 * message object. Only the raw MMIData is stored, and Message is rebuilt from it on each read.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using TDXGui;


namespace TDXGui.DataModel
{
    public class CAMMMIResult
    {
        private string _MMIData;
        public CAModule CAModule { get; set; }

        public string MMIData
        {
            get
            {
                return _MMIData;
            }
            set
            {
                _MMIData = value;
            }
        }

        /// <summary>
        /// Not serialized, and every get parses MMIData again, so a changed MMIData shows at once.
        /// Only the close, enquiry, menu and list tags are accepted, and any other tag throws. A
        /// null, too short or non-hex MMIData fails in the tag parse before the switch is reached.
        /// </summary>
        [XmlIgnore]
        public ApduMessageBase Message
        {
            get
            {
                ApduMessageBase Message;
                Message = new ApduMessageBase(_MMIData);

                CI_APP_APDU_TAG Tag;

                Tag = (CI_APP_APDU_TAG)Message.Tag;

                switch (Tag)
                {
                    case CI_APP_APDU_TAG.CI_APP_APDU_TAG_TCLOSE_MMI:
                        Message = new MmiMessageClose(_MMIData);
                        break;

                    case CI_APP_APDU_TAG.CI_APP_APDU_TAG_TENQ:
                        Message = new MmiMessageEnq(_MMIData);
                        break;

                    case CI_APP_APDU_TAG.CI_APP_APDU_TAG_TMENU_LAST:
                        Message = new MmiMessageMenu(_MMIData);
                        break;

                    case CI_APP_APDU_TAG.CI_APP_APDU_TAG_TLIST_LAST:
                        Message = new MmiMessageMenuList(_MMIData);
                        break;

                    default:
                        throw new Exception("Bad MMI message");
                }

                return Message;
            }
        }
    }
}

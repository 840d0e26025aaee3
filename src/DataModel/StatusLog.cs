/*
 * Turns a numeric status event code and its message text into a timestamped display line;
 * StatusLog only holds a list of these events.
 */
using System.Collections.Generic;

namespace TDXGui.DataModel
{
    public class StatusEvent
    {
        public int EventType { get; set; }

        public override string ToString()
        {
            // EventType is cast without a range check, so a value that matches no case falls to
            // the default and prints MsgText as it is.
            switch ((StatusEventType)EventType)
            {
                case StatusEventType.STATUSEVENT_TYPE_CAM_MMI:
                    // For card MMI events MsgText is passed to ApduMessageBase, and its Tag
                    // chooses between the fixed "Closed" text and decoding the message.
                    ApduMessageBase apdu = new ApduMessageBase(MsgText);

                    string strApduText = "";

                    if (apdu.Tag == (int)CI_APP_APDU_TAG.CI_APP_APDU_TAG_TCLOSE_MMI)
                    {
                        strApduText = "Closed";
                    }
                    else
                    {
                        // The decoded text is rebuilt one character at a time, and each control
                        // character below 32 except newline becomes '_', so a tab followed by "OK"
                        // shows as "_OK".
                        string strAscii = ApduMessageBase.HexStr2Str(MsgText);

                        for (int i = 0; i < strAscii.Length; i++)
                            if (strAscii[i] < 32 && strAscii[i]!='\n')
                                strApduText = strApduText + '_';
                            else
                                strApduText = strApduText + strAscii[i];
                    }

                    return Timestamp + " MMI: " + strApduText;
                    
                case StatusEventType.STATUSEVENT_TYPE_CAM_READY:
                    return Timestamp + ": Card inserted"; 
                case StatusEventType.STATUSEVENT_TYPE_CAM_REMOVED:
                    return Timestamp + ": Card removed"; 
                case StatusEventType.STATUSEVENT_TYPE_FRONTEND_READY:
                    return Timestamp + ": Frontend inserted";
                case StatusEventType.STATUSEVENT_TYPE_FRONTEND_LOCKED:
                    return Timestamp + ": Frontend lock";
                case StatusEventType.STATUSEVENT_TYPE_FRONTEND_UNLOCKED:
                    return Timestamp + ": Frontend lost signal";
                case StatusEventType.STATUSEVENT_TYPE_MUX_OVERLOADED:
                    return Timestamp + ": Mux overloaded";
                case StatusEventType.STATUSEVENT_TYPE_MUX_OK_LOAD:
                    return Timestamp + ": Mux load ok";

                // Only these two cases put MsgText in quotes; the other fixed texts above ignore
                // MsgText.
                case StatusEventType.STATUSEVENT_TYPE_CAM_DESCRAMBLE_ERROR:
                    return Timestamp + ": Failed to descramble \"" + MsgText + "\"";
                
                case StatusEventType.STATUSEVENT_TYPE_CAM_DESCRAMBLE_OK:
                    return Timestamp + ": Descrambling \"" + MsgText + "\" success";

                default:
                    return Timestamp + ": " + MsgText;
                 
            }
        }

        public string Timestamp { get; set; }
        public string MsgText { get; set; }

      
    }


    public class StatusLog
    {
        /// <summary>
        /// Stays null until it is assigned, because no constructor creates the list.
        /// </summary>
        public List<StatusEvent> EventList { get; set; }
    }
}

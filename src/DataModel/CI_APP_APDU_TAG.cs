/*
 * Defines an enum of eight named tag constants whose integer values are set explicitly, so casting
 * between a member and its int keeps those exact numbers.
 */
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace TDXGui.DataModel
{
    public enum CI_APP_APDU_TAG
    {
        CI_APP_APDU_TAG_TENTER_MENU = 0x009F8022,
        CI_APP_APDU_TAG_TCLOSE_MMI = 0x009F8800,
        CI_APP_APDU_TAG_TTEXT_LAST = 0x009F8803,
        CI_APP_APDU_TAG_TENQ = 0x009F8807,
        CI_APP_APDU_TAG_TANSW = 0x009F8808,
        CI_APP_APDU_TAG_TMENU_LAST = 0x009F8809,
        CI_APP_APDU_TAG_TMENU_ANSW = 0x009F880B,
        CI_APP_APDU_TAG_TLIST_LAST = 0x009F880C
    }
   
   
}

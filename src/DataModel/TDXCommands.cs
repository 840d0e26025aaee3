/*
 * Declares two enums: a list of command kinds and a short list of error codes. Neither sets
 * explicit values, so each member's number is its position counted from zero.
 */
using System.ComponentModel.DataAnnotations;

namespace TDXGui.DataModel
{
    /// <summary>
    /// Members number from zero in declaration order (Login is 0, Logout 1, LoadSystemInfo 2), so
    /// inserting or reordering names shifts the value of every later member.
    /// </summary>
    public enum Commands
    {
        Login, Logout, LoadSystemInfo, LoadSystemHistory, SaveLanguage, ChangePassword, SaveXMLSpec, LoadXMLSpec, SetActive, LoadLog, LoadFrontendsList, LoadFrontendStatus, SaveFrontend, LoadFrontend, 
        LoadFrontendServiceList, SaveFrontendServiceList, LoadBackendList, SaveBackendPAL, LoadBackendPAL, LoadBackendNonPAL, SaveBackendNonPAL, LoadBackendStatus, SaveBackendServiceList, LoadBackendServiceList,
        LoadFirmwareList, ApplyChange, UploadStart, UploadEnd, UploadData, SetActiveFirmware, Reboot, DeleteXMLSpec, NewXMLSpec, LoadChannelList, SetDefault,SystemStatus,UnitStatus,SaveSettings,
        LoadFrontendsListForTimezone, LoadCAModulesList, LoadCAMServiceList, SaveCAMServiceList, TransferCAModuleMMI, RemoveSlot, LoadCAModuleStatus, FirmwareUpdateType, FirmwareUpdateStatus, LoadLCNNumberingList, SaveLCNNumberingList,
        LoadNetworkSettings, SaveNetworkSettings, LoadAdminSettings, DeleteFirmwarePackage, LoadIPGroupList, LoadIPServices, SaveIPServices, LoadIPServiceList, LoadIPStatus, SaveActivationCode, LoadDiSEqCSettings, 
        SaveDiSEqCSettings, ResetModule, LoadIPInputsList, LoadIPInput, SaveIPInput, LoadIPInputServiceList, SaveIPInputServiceList, LoadIpInputStatus, LoadIPOutput, SaveIPOutput, SaveIPBePrio, SaveIPBePrioServices, LoadStatusLog,LoadServiceList,SaveHiddenColumns,Format
    };

    public enum ErrorCode
    {
        /// <summary>
        /// None is 0, which is also the default value of an ErrorCode variable or field that was
        /// never assigned.
        /// </summary>
        None,
        Undefined,
        InternalError,
        Hardware,
        InvalidLogin,
    };
}

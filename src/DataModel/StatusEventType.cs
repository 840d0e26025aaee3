using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;

namespace TDXGui.DataModel
{
    /// <summary>
    /// Status events originated from CAM.
    /// </summary>
    internal enum StatusEventType
    {
        /// <summary>
        /// Values are explicit and grouped by source in blocks of ten: CAM from 1, frontend from
        /// 10, MUX from 20.
        /// </summary>
        STATUSEVENT_TYPE_CAM_READY = 1,
        STATUSEVENT_TYPE_CAM_REMOVED = 2,
        STATUSEVENT_TYPE_CAM_DESCRAMBLE_ERROR = 3,
        STATUSEVENT_TYPE_CAM_DESCRAMBLE_OK = 4,
        STATUSEVENT_TYPE_CAM_MMI = 5,

        /// <summary>
        /// Despite the note, ready means detected; loss of lock is signalled separately by the
        /// unlocked event.
        /// </summary>
        STATUSEVENT_TYPE_FRONTEND_READY = 10,       //!< Notification from frontend that it has been detected. Loss of lock.
        STATUSEVENT_TYPE_FRONTEND_LOCKED = 11,      //!< Notification from frontend that the signal has locked.
        STATUSEVENT_TYPE_FRONTEND_UNLOCKED = 12,    //!< Notification from frontend that the lock signal has been lost.

        /// <summary>
        /// Overloaded and ok-load are a pair; ok-load only follows an earlier overload.
        /// </summary>
        STATUSEVENT_TYPE_MUX_OVERLOADED = 20,       //!< The total bitrate output for a MUX has been higher that the maximum bitrate setting.
        STATUSEVENT_TYPE_MUX_OK_LOAD = 21           //!< The total bitrate for a MUX is back to normal after being overloaded earlier.
    }
}

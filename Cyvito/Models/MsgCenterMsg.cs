/*
 * Identifies messages for app lifecycle events, completed card and fingerprint reads, data
 * refreshes and user actions such as parking or ticket use.
 */
namespace Cyvito.Models
{
    public enum MsgCenterMsg
    {
        /// <summary>
        /// The zero value, and so the default, of MsgCenterMsg.
        /// </summary>
        MSG_APP_ONSTART,
        MSG_APP_ONSLEEP,
        MSG_APP_ONRESUME,
        MSG_CARDDATA_COMPLETE,
        MSG_FINGERPRINT_COMPLETE,
        MSG_REFRESH_IDENTIFIER_DETAILS,
        MSG_REFRESH_IDENTIFIERS,
        MSG_REFRESH_PERSDATA,
        MSG_REFRESH_ROAMING,
        MSG_REFRESH_TICKETS,
        MSG_REMOVE_TICKET,
        MSG_ADD_VEHICLE,
        MSG_RECEIVED_OTP,
        MSG_SEASON_PASS_DATE_SELECTED,
        MSG_START_PARKING,
        MSG_USE_TICKET
    }
}

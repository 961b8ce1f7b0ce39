/*
 * Names the fields of a ticket as an internal enum; None comes first, so it is the default zero
 * value.
 */
namespace Cyvito.Cards.Tickets
{
    internal enum CyvitoTicketFields
    {
        None,
        Uid,
        UidCRC,
        DisableWrite,
        OTP,
        Signature,
        CodeFormat,
        CRC,
        Type,
        SerialNo,
        EndTime,
        Region,
        Discount,
        Param1,
        Param2,
        Param3,
        Param4,
        Param5,
        Param6,
        Reserved0
    }
}

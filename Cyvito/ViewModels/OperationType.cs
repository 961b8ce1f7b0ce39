/*
 * Operation kinds WriteOff and Topup, with None as the zero default.
 */
namespace Cyvito.ViewModels
{
    public enum OperationType
    {
        None,
        WriteOff,
        Topup
    }
}

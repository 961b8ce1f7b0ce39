/*
 * Names four application values; MPK is the zero member, hence the default.
 */
namespace Cyvito.Models
{
    public enum CyvitoApplication
    {
        MPK,
        MPCLOUD,
        TalsaTec,
        TalsaTecTest
    }
}

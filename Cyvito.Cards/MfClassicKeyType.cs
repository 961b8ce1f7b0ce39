/*
 * Selects key A or key B for IHdwReader.AuthMifareClassicSector.
 */
namespace Cyvito.Cards
{
    public enum MfClassicKeyType
    {
        TypeA,
        TypeB
    }
}

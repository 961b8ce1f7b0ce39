/*
 * Contactless card media kinds; Unknown is declared first and is therefore the default value.
 */
namespace Cyvito.Cards
{
    // Тип карты
    public enum MediumType
    {
        Unknown,
        MifareClassic1k,
        MifareClassic4k,
        MifareUltralight,
        MifarePlus2k,
        MifarePlus4k,
        MifareMini,
        Calypso
    }
}

/*
 * Selects automatic or manual read indication, set through IHdwReader.SetIndicationMode.
 */
namespace Cyvito.Cards
{
    // Режим индикации
    public enum IndicationMode
    {
        Auto,
        Manual
    }
}

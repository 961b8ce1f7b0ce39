/*
 * Card indication states passed to IHdwReader.Indicate; None is the default value.
 */
namespace Cyvito.Cards
{
    public enum IndicationStatus
    {
        None,
        Enabled,
        Successfull,
        Uncomplete,
        Wrong
    }
}

/*
 * Lists colour themes; Default is zero and Unknown, declared last, is ten.
 */
namespace Cyvito.Models
{
    public enum Theme
    {
        Default,
        Blue,
        DarkBlue,
        Indigo,
        Peltebex,
        Maroon,
        Orange,
        PacificBlue,
        Pink,
        Jalrafen,
        Unknown
    }
}

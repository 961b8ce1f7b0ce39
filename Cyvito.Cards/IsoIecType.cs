using System;

namespace Cyvito.Cards
{
    // Тип карты по ISO 14443
    [Flags]
    public enum IsoIecType
    {
        // Карта поддерживает стандарт ISO 14443 part 2
        Iso14443part2 = 0,
        // ISO 14443 part 3
        Iso14443part3 = 1,
        // ISO 14443 part 4
        Iso14443part4 = 2
    }
}

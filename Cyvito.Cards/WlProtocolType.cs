namespace Cyvito.Cards
{
    // Тип протокола лоигческого уровня
    public enum WlProtocolType
    {
        // Не обнаружен
        Unknown,
        // Протокол TypeA
        TypeA,
        // Протокол TypeB
        TypeB,
        // Протокол TypeB2
        TypeB2
    }
}

namespace Cyvito.Cards
{
    // Тип носителя, прочитанного по NFC (значения - идентификаторы носителей сервера)
    public enum DoorMediumType
    {
        // Носитель не поддерживается
        UnknownType = -1,
        // Транспортная карта Cyvito
        Card = 1,
        // Банковская карта
        BankCard = 2,
        // Брелок (известен только UID)
        Brelok = 998
    }
}

namespace Cyvito.Cards
{
    // Чем закончилось чтение карты
    public enum EndReadMethod
    {
        // Ключ прочитан с карты
        FromCard,
        // Ключ сформирован устройством (номер транспортной карты)
        FromDevice
    }
}

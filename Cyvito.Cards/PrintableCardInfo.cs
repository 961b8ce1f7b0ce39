namespace Cyvito.Cards
{
    // Ключ карты с номером, напечатанным на карте
    public class PrintableCardInfo : CardKey
    {
        // Напечатанный номер
        public string PrintNumber { get; set; }
    }
}

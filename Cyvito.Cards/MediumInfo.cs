namespace Cyvito.Cards
{
    // Информация об обнаруженной бесконтактной карте
    public class MediumInfo
    {
        // Идентификатор карты (UID)
        public byte[] Uid { get; set; }

        // Select Acknowledge (TypeA)
        public byte Sak { get; set; }

        // Answer To Request (TypeA)
        public ushort Atqa { get; set; }

        // Pseudo-Unique PICC Identifier (TypeB)
        public byte[] Pupi { get; set; }

        // Протокол логического уровня
        public WlProtocolType Protocol { get; set; }
    }
}

namespace Cyvito.Cards
{
    // Информация об обнаруженном ридере
    public struct ReaderDeviceInstance
    {
        // Идентификатор COM-порта или сокета
        public object DeviceId;
        
        // Информация о ридере
        public string Description;
        
        // Порт
        public string Port;
    }
}

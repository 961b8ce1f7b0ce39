namespace Cyvito.Cards
{
	/// <summary>
	/// Driver for a card reader device. Every call after discovery names the device by the DeviceId
	/// object taken from a ReaderDeviceInstance.
	/// </summary>
	public interface IHdwReader
	{
        // Наименование ридера
        string Name { get; }

        // Истина если ридер подключен по COM-порту
        bool IsSerialConnection { get; }

        // Вывести список объектов для инициализации ридера
        ReaderDeviceInstance[] GetDevices();

        // Запрос данных об объекте по COM-порту (чтобы не перечислять все порты)
        ReaderDeviceInstance? GetDevice(string port);

        // Инициализация ридера по объекту
        bool InitializeReader(object deviceId, bool IsEnv);

        // Истина если ридер готов к обработке запросов
        bool IsOpen(object deviceId);

        // Индикация состояния карты
        void Indicate(object deviceId, IndicationStatus status,bool silent);
        
        // Установка режима индикации считывания
        void SetIndicationMode(object deviceId, IndicationMode mode);

        // Ожидание появления бесконтактной карты
        MediumInfo WaitForTag(object deviceId, int timeout);

        // Чтение страницы Ultralight
        bool ReadMifareUltralightBlock(object deviceId, byte pageNo, out byte[] block);

        // Аутентификация блока Mifare Classic
        bool AuthMifareClassicSector(object deviceId, MfClassicKeyType keyType, byte sectorNo, byte[] key);

        // Чтение блока Mifare Classic
        bool ReadMifareClassicBlock(object deviceId, uint blockNo, out byte[] block);

        // Произвольная команда плате (Adv)
        bool SendTransparentCommand(object deviceId, byte[] command, out byte[] reply);
	}
}

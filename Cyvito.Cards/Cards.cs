using System.Collections.Generic;

namespace Cyvito.Cards
{
    // Работа с ридерами карт
    public static class Cards
    {
        // Журнал библиотеки, задаётся при поиске ридеров
        internal static ILogger Logger;

        // Список устройств всех драйверов ридеров; журнал запоминается для чтения карт
        public static List<ReaderDeviceInstance> ListReaders(IEnumerable<IHdwReader> readers, ILogger logger)
        {
            Logger = logger;
            var devices = new List<ReaderDeviceInstance>();
            foreach (IHdwReader reader in readers)
            {
                ReaderDeviceInstance[] found = reader.GetDevices();
                Log(LoggerContext.Reader, MessageLevel.Info, $"{reader.Name}: {found.Length} device(s)");
                devices.AddRange(found);
            }
            return devices;
        }

        // Сообщение в журнал, если он задан
        internal static void Log(LoggerContext context, MessageLevel level, string message)
        {
            Logger?.ShowMessage(context, level, message);
        }
    }
}

namespace Cyvito.Cards
{
    // Результат прочтения файла
    public enum CardReadStatus
    {
        // Файл прочитан
        Successfull,
        // Неполный набор данных 
        Uncomplete,
        // Ошибка формата файла
        Wrong,
        // Время истекло
        Timeout
    }
}

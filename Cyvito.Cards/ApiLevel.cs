namespace Cyvito.Cards
{
    // Уровень доступа к карте
    public enum ApiLevel
    {
        // Полный доступ
        Full
    }
}

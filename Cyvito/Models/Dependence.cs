namespace Cyvito.Models
{
    /// <summary>
    /// The dependant flag of a card: 1 for a card of a dependant, 0 otherwise.
    /// </summary>
    public enum Dependence
    {
        Dependent = 1
    }
}

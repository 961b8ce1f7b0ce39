/*
 * Pairs a medium id with a name, bound by property name.
 */
namespace Cyvito.ApiModel.Client
{
    public class Ticket
    {
        public int MediumId { get; set; }

        public string Name { get; set; }
    }
}

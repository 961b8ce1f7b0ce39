/*
 * Holds the same five fields as ListTicketAvlIdResponse but without JsonProperty, so Json.NET
 * binds keys by property name and ignores case when reading.
 */
namespace Cyvito.ApiModel.Client
{
    public class ListTicketIdResponse
    {
        public int MediumId { get; set; }

        public int MediumType { get; set; }

        public string Name { get; set; }

        public string MediumN { get; set; }

        public string UserName { get; set; }
    }
}

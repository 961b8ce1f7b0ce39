/*
 * Request with an integer Trfp_id and a FromDate kept as a string.
 */
namespace Cyvito.ApiModel.Client
{
    public class BuyTariffRequest
    {
        public int Trfp_id { get; set; }
        public string FromDate { get; set; }
    }
}

/*
 * Plain holder of three settable strings: display name, network and type.
 */
namespace Cyvito.Services
{
    public class PaymentMethodForDoPayment
    {
        public string DisplayName { get; set; }
        public string Network { get; set; }
        public string Type { get; set; }
    }
}

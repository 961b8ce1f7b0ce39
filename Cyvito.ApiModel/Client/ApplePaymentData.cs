/*
 * Holds Version, Data, Signature and a nested header of three strings. None of them has a JSON
 * attribute, so key names follow serializer settings.
 */
namespace Cyvito.ApiModel.Client
{
    public class ApplePaymentData
    {
        public string Version { get; set; }
        public string Data { get; set; }
        public string Signature { get; set; }
        public ApplePayTokenHeader Header { get; set; }

        public class ApplePayTokenHeader
        {
            public string EphemeralPublicKey { get; set; }
            public string PublicKeyHash { get; set; }
            public string TransactionId { get; set; }
        }
    }
}

/*
 * Holds an Apple Pay payment token's string fields, with its header fields grouped in a nested
 * class.
 */
namespace Cyvito.Models
{
    public class ApplePayToken
    {
        public string Version { get; set; }
        public string Data { get; set; }
        public string Signature { get; set; }
        public ApplePayTokenHeader Header { get; set; }
        /// <summary>
        /// Reached through Header, which is null until assigned.
        /// </summary>
        public class ApplePayTokenHeader
        {
            public string EphemeralPublicKey { get; set; }
            public string PublicKeyHash { get; set; }
            public string TransactionId { get; set; }
        }
    }
}

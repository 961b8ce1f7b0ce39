using Cyvito.Cards;

namespace Cyvito.Models {
    /// <summary>
    /// помимо прочего содержит поля PAN, ExpDate, OName для банковских NFC-карт
    /// </summary>
    public class MediumNFCInfo {
        public int MediumType { get; set; }

        public byte[] MediumId { get; set; }

        public byte[] MediumHwd { get; set; }

        public string UID { get; set; }

        public string PAN { get; set; }

        public string OName { get; set; }

        /// <summary>
        /// Kept as a plain string, so this model does no date parsing or validation.
        /// </summary>
        public string ExpDate { get; set; }

        //Debug Info
        public string MediumDebugInfo { get; set; }

        //Bank card data
        public BankCard BankCardData { get; set; }

        public CardReadInfo CardReadInfo { get; set; }
    }
}

/*
 * Chooses a list item's DataTemplate from the SrvClass number of its TicketViewModel, mapping
 * twelve known values to the twelve template properties.
 */
using Xamarin.Forms;

namespace Cyvito.Models
{
    public class TicketDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Each property is filled in by the consumer; the selector never creates templates itself.
        /// </summary>
        public DataTemplate Ticket10 { get; set; }
        public DataTemplate Ticket11 { get; set; }
        public DataTemplate Ticket12 { get; set; }
        public DataTemplate Ticket14 { get; set; }
        public DataTemplate Ticket110 { get; set; }
        public DataTemplate Ticket111 { get; set; }
        public DataTemplate Ticket112 { get; set; }
        public DataTemplate Ticket21 { get; set; }
        public DataTemplate Ticket31 { get; set; }
        public DataTemplate Ticket41 { get; set; }
        public DataTemplate Ticket51 { get; set; }
        public DataTemplate Ticket61 { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The item is cast directly, so anything other than a TicketViewModel throws
            // InvalidCastException, and a null item throws NullReferenceException.
            switch (((Cyvito.ViewModels.TicketViewModel)item).SrvClass)
            {
                case 10:
                    return Ticket10;
                case 11:
                    return Ticket11;
                case 12:
                    return Ticket12;
                case 14:
                    return Ticket14;
                case 110:
                    return Ticket110;
                case 111:
                    return Ticket111;
                case 112:
                    return Ticket112;
                case 21:
                    return Ticket21;
                case 31:
                    return Ticket31;
                case 41:
                    return Ticket41;
                case 51:
                    return Ticket51;
                case 61:
                    return Ticket61;
            }
            // Any unlisted SrvClass, such as 13, falls back to Ticket10, and a template property
            // left unset is returned as null.
            return Ticket10;
        }

    }
}

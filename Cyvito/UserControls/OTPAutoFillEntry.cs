/*
 * Entry subclass whose constructor only calls the base constructor.
 */
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public class OTPAutoFillEntry : Entry
    {
        public OTPAutoFillEntry() : base()
        {
        }
    }
}

/*
 * Subclasses the Xamarin.Forms Frame without adding behavior; its constructor only calls the base
 * constructor.
 */
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public class PopupFrame : Frame
    {
        public PopupFrame () : base()
        {

        }
    }
}

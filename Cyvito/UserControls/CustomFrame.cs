/*
 * Frame subclass that adds no members or behavior beyond the base type.
 */
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public class CustomFrame : Frame
    {
        public CustomFrame()
        {
        }
    }
}

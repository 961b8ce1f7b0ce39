/*
 * A Xamarin.Forms Picker subtype that adds no members, so it behaves exactly like Picker.
 */
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public class RoundedPicker : Picker
    {
    }
}

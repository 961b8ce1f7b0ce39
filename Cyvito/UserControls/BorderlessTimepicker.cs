using Xamarin.Forms;

namespace Cyvito.UserControls
{
    /// <summary>
    /// Adds nothing to TimePicker; it is only a separate type that styles or renderers can match
    /// to draw the picker without its border.
    /// </summary>
    public class BorderlessTimepicker : TimePicker
    {
    }
}

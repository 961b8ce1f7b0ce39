/*
 * DatePicker subclass that adds no members or behavior beyond the base type.
 */
using Xamarin.Forms;

namespace Cyvito.UserControls
{
    public class CustomDatePicker : DatePicker
    {
        public CustomDatePicker()
        {
        }
    }
}

/*
 * Holds a single byte array in its Result property.
 */
namespace Cyvito.Models
{
    public class PicturePickerResult
    {
        public byte[] Result { get; set; }
    }
}

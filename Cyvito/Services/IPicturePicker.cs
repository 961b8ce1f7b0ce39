/*
 * Picks an image asynchronously and resizes image bytes to a width and height.
 */
using System.Threading.Tasks;
using Cyvito.Models;

namespace Cyvito.Services
{
    public interface IPicturePicker
    {
        Task<PicturePickerResult> GetImageStreamAsync();
        byte[] ResizeImage(byte[] imageData, float width, float height);
    }
}

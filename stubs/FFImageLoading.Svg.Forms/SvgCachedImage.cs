// Stands in for the package Xamarin.FFImageLoading.Svg.Forms: SvgCachedImage, a CachedImage whose
// source is an SVG picture.
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
    }
}

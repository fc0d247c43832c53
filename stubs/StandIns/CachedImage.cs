// Stand-in for FFImageLoading.Forms: a cached image is Xamarin.Forms' own Image.
namespace FFImageLoading.Forms
{
    public class CachedImage : Xamarin.Forms.Image
    {
    }
}

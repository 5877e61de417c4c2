// Stand-in for Xamarin.FFImageLoading.Forms (not served): CachedImage holds what the XAML sets.
using Xamarin.Forms;

namespace FFImageLoading.Work
{
    public enum LoadingPriority
    {
        Highest
    }
}

namespace FFImageLoading.Forms
{
    /// <summary>
    /// Nothing here loads, caches or shows an image, which FFImageLoading's CachedImage does.
    /// </summary>
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage));

        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Aspect Aspect { get; set; }
        public bool? BitmapOptimizations { get; set; }
        public ImageSource LoadingPlaceholder { get; set; }
        public ImageSource ErrorPlaceholder { get; set; }
        public Work.LoadingPriority LoadingPriority { get; set; }
    }
}

// Stand-in for Xamarin.Forms.PancakeView (not served): a ContentView holding what the XAML sets.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms.PancakeView
{
    public class Border
    {
        public Color Color { get; set; }
        public int Thickness { get; set; }
    }

    public class BorderMarkup : IMarkupExtension<Border>
    {
        public Color Color { get; set; }
        public int Thickness { get; set; }

        public Border ProvideValue(IServiceProvider serviceProvider) => new Border { Color = Color, Thickness = Thickness };

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    /// <summary>
    /// The corner radius, shadow and border are only stored and nothing is drawn, unlike
    /// PancakeView.
    /// </summary>
    public class PancakeView : ContentView
    {
        public CornerRadius CornerRadius { get; set; }
        public bool HasShadow { get; set; }
        public Border Border { get; set; }
    }
}

// Stand-in for Syncfusion's SfBadgeView (not served): holds its badge text, settings and content.
using Xamarin.Forms;

namespace Syncfusion.XForms.BadgeView
{
    public enum BadgePosition
    {
        TopLeft,
        BottomLeft
    }

    public enum BadgeType
    {
        Dark,
        Primary
    }

    public class BadgeSetting
    {
        public BadgePosition BadgePosition { get; set; }
        public BadgeType BadgeType { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public double FontSize { get; set; }
        public string FontFamily { get; set; }
    }

    public class SfBadgeView : ContentView
    {
        public static readonly BindableProperty BadgeTextProperty = BindableProperty.Create(nameof(BadgeText), typeof(string), typeof(SfBadgeView));

        /// <summary>
        /// The text is only stored and no badge is drawn over Content, unlike Syncfusion's
        /// SfBadgeView.
        /// </summary>
        public string BadgeText
        {
            get => (string)GetValue(BadgeTextProperty);
            set => SetValue(BadgeTextProperty, value);
        }

        public BadgeSetting BadgeSettings { get; set; }
    }
}

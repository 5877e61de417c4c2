// Stand-in for Syncfusion's SfBusyIndicator (not served): holds what the XAML sets.
using Xamarin.Forms;

namespace Syncfusion.SfBusyIndicator.XForms
{
    public enum AnimationTypes
    {
        Gear
    }

    public class SfBusyIndicator : View
    {
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SfBusyIndicator), defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// IsBusy is only stored; nothing is drawn or animated, unlike Syncfusion's busy indicator.
        /// </summary>
        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public AnimationTypes AnimationType { get; set; }
        public Color TextColor { get; set; }
        public double ViewBoxWidth { get; set; }
        public double ViewBoxHeight { get; set; }
    }
}

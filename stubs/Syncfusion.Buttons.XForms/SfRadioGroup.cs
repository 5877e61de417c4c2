// Stand-in for Syncfusion's SfRadioGroup and SfRadioButton (not served): checking one button
// unchecks the others of its group and raises the group's CheckedChanged.
using System;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class CheckedChangedEventArgs : EventArgs
    {
        public object CurrentItem { get; set; }
    }

    /// <summary>
    /// This button draws nothing and takes no taps, so only setting IsChecked in code unchecks its
    /// siblings; Syncfusion's SfRadioButton is drawn and is checked by a tap.
    /// </summary>
    public class SfRadioButton : View
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(SfRadioButton), false,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var button = (SfRadioButton)bindable;
                if ((bool)newValue)
                    (button.Parent as SfRadioGroup)?.OnChecked(button);
            });

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public string Text { get; set; }
    }

    public class SfRadioGroup : StackLayout
    {
        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;

        internal void OnChecked(SfRadioButton button)
        {
            foreach (var other in Children.OfType<SfRadioButton>().Where(b => b != button))
                other.IsChecked = false;
            CheckedChanged?.Invoke(this, new CheckedChangedEventArgs { CurrentItem = button });
        }
    }
}

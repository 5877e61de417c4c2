// Stand-in for Syncfusion's SfListView (not served): it makes a view of each item from its
// template, and a tap on an item's view raises ItemTapped with that item.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum Orientation
    {
        Horizontal
    }

    public enum AutoFitMode
    {
        Height
    }

    public abstract class LayoutBase
    {
    }

    public class GridLayout : LayoutBase
    {
        public int SpanCount { get; set; }
    }

    public class ItemTappedEventArgs : System.EventArgs
    {
        public object ItemData { get; set; }
    }

    public delegate void ItemTappedEventHandler(object sender, ItemTappedEventArgs e);

    public class SfListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView),
            propertyChanged: (bindable, oldValue, newValue) => ((SfListView)bindable).OnItemsSourceChanged(oldValue as INotifyCollectionChanged, newValue as INotifyCollectionChanged));

        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SfListView));

        DataTemplate itemTemplate;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => itemTemplate;
            set
            {
                itemTemplate = value;
                MakeItems();
            }
        }

        /// <summary>
        /// IsBusy is only stored here; Syncfusion's SfListView shows a busy indicator over the list
        /// while it is true.
        /// </summary>
        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public double ItemSize { get; set; }
        public Orientation Orientation { get; set; }
        public bool IsScrollBarVisible { get; set; }
        public AutoFitMode AutoFitMode { get; set; }
        public LayoutBase LayoutManager { get; set; }

        public event ItemTappedEventHandler ItemTapped;

        void OnItemsSourceChanged(INotifyCollectionChanged oldItems, INotifyCollectionChanged newItems)
        {
            if (oldItems != null)
                oldItems.CollectionChanged -= OnCollectionChanged;
            if (newItems != null)
                newItems.CollectionChanged += OnCollectionChanged;
            MakeItems();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => MakeItems();

        /// <summary>
        /// Every change rebuilds all item views into one vertical StackLayout. ItemSize,
        /// Orientation, LayoutManager and AutoFitMode are ignored, whereas Syncfusion's SfListView
        /// lays items out by them and reuses views as it scrolls.
        /// </summary>
        void MakeItems()
        {
            var items = new StackLayout();
            if (ItemsSource != null && ItemTemplate != null)
            {
                foreach (var item in ItemsSource)
                {
                    var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                    var content = template.CreateContent();
                    var view = content is ViewCell cell ? cell.View : (View)content;
                    view.BindingContext = item;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (sender, e) => ItemTapped?.Invoke(this, new ItemTappedEventArgs { ItemData = item });
                    view.GestureRecognizers.Add(tap);
                    items.Children.Add(view);
                }
            }
            Content = items;
        }
    }
}

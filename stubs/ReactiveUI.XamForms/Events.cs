// Stand-in for ReactiveUI.Events.XamForms (not served): the Events() observables the pages use.
using System;
using System.Reactive.Linq;

namespace Xamarin.Forms
{
    /// <summary>
    /// Only these three controls get Events(), each with one event; ReactiveUI.Events gives
    /// observables for the events of every control.
    /// </summary>
    public static class EventsMixin
    {
        public static RadioButtonEvents Events(this RadioButton item) => new RadioButtonEvents(item);

        public static ButtonEvents Events(this Button item) => new ButtonEvents(item);

        public static ListViewEvents Events(this ListView item) => new ListViewEvents(item);
    }

    public class RadioButtonEvents
    {
        readonly RadioButton data;

        public RadioButtonEvents(RadioButton data) => this.data = data;

        public IObservable<CheckedChangedEventArgs> CheckedChanged =>
            Observable.FromEventPattern<CheckedChangedEventArgs>(h => data.CheckedChanged += h, h => data.CheckedChanged -= h).Select(x => x.EventArgs);
    }

    public class ButtonEvents
    {
        readonly Button data;

        public ButtonEvents(Button data) => this.data = data;

        public IObservable<EventArgs> Clicked =>
            Observable.FromEventPattern<EventHandler, EventArgs>(h => data.Clicked += h, h => data.Clicked -= h).Select(x => x.EventArgs);
    }

    public class ListViewEvents
    {
        readonly ListView data;

        public ListViewEvents(ListView data) => this.data = data;

        public IObservable<ItemTappedEventArgs> ItemTapped =>
            Observable.FromEventPattern<ItemTappedEventArgs>(h => data.ItemTapped += h, h => data.ItemTapped -= h).Select(x => x.EventArgs);
    }
}

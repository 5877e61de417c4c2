// Stand-in for ReactiveUI.XamForms (not served): views whose ViewModel and BindingContext follow
// each other, and page activation on Appearing / Disappearing.
using System;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using ReactiveUI;
using Splat;
using Xamarin.Forms;

namespace ReactiveUI.XamForms
{
    static class ViewModelProperty
    {
        public static BindableProperty Create<TView>() where TView : BindableObject =>
            BindableProperty.Create("ViewModel", typeof(object), typeof(TView), null,
                propertyChanged: (bindable, oldValue, newValue) => bindable.BindingContext = newValue);
    }

    public class ReactiveContentPage<TViewModel> : ContentPage, IViewFor<TViewModel> where TViewModel : class
    {
        public static readonly BindableProperty ViewModelProperty = XamForms.ViewModelProperty.Create<ReactiveContentPage<TViewModel>>();

        public TViewModel ViewModel
        {
            get => (TViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel)value;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ViewModel = BindingContext as TViewModel;
        }
    }

    public class ReactiveContentView<TViewModel> : ContentView, IViewFor<TViewModel> where TViewModel : class
    {
        public static readonly BindableProperty ViewModelProperty = XamForms.ViewModelProperty.Create<ReactiveContentView<TViewModel>>();

        public TViewModel ViewModel
        {
            get => (TViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel)value;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ViewModel = BindingContext as TViewModel;
        }
    }

    public class ReactiveViewCell<TViewModel> : ViewCell, IViewFor<TViewModel> where TViewModel : class
    {
        public static readonly BindableProperty ViewModelProperty = XamForms.ViewModelProperty.Create<ReactiveViewCell<TViewModel>>();

        public TViewModel ViewModel
        {
            get => (TViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel)value;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ViewModel = BindingContext as TViewModel;
        }
    }

    /// <summary>A page is active from its Appearing to its Disappearing.</summary>
    public class ActivationForViewFetcher : IActivationForViewFetcher
    {
        /// <summary>
        /// Only pages get an affinity here, so ReactiveContentView and ReactiveViewCell are never
        /// activated through this fetcher; ReactiveUI.XamForms also activates views and cells.
        /// </summary>
        public int GetAffinityForView(Type view) => typeof(Page).IsAssignableFrom(view) ? 10 : 0;

        public IObservable<bool> GetActivationForView(IActivatableView view)
        {
            var page = (Page)view;
            return Observable.Merge(
                    Observable.FromEventPattern(h => page.Appearing += h, h => page.Appearing -= h).Select(_ => true),
                    Observable.FromEventPattern(h => page.Disappearing += h, h => page.Disappearing -= h).Select(_ => false))
                .DistinctUntilChanged();
        }
    }

    static class ActivationRegistration
    {
        /// <summary>
        /// Registers the page activation when this assembly loads: ReactiveUI finds a class named
        /// Registrations here by its name, but casts it to an interface of its own that is internal.
        /// </summary>
        [ModuleInitializer]
        internal static void Register() =>
            Locator.CurrentMutable.Register(() => new ActivationForViewFetcher(), typeof(IActivationForViewFetcher));
    }
}

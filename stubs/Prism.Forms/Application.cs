// Stand-in for Prism.Forms' ViewModelLocator and Prism.DryIoc.Forms' PrismApplication (neither is
// served): pages are registered by name, created, and given their view model with their own
// navigation service.
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Navigation;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Mvvm")]

namespace Prism.Ioc
{
    /// <summary>
    /// Only the two navigation methods are given; Prism's IContainerRegistry also registers
    /// services in a container, and this stub has no container at all.
    /// </summary>
    public interface IContainerRegistry
    {
        void RegisterForNavigation<TView>() where TView : Page;
        void RegisterForNavigation<TView, TViewModel>() where TView : Page;
    }
}

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        static readonly Dictionary<string, (Type View, Type ViewModel)> registrations = new Dictionary<string, (Type, Type)>();

        public static readonly BindableProperty AutowireViewModelProperty = BindableProperty.CreateAttached(
            "AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                if ((bool?)newValue == true)
                    Autowire((Page)bindable);
            });

        public static bool? GetAutowireViewModel(BindableObject bindable) => (bool?)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        internal static void Register(Type view, Type viewModel) => registrations[view.Name] = (view, viewModel);

        internal static string NameOf(Page page) => registrations.First(r => r.Value.View == page.GetType()).Key;

        internal static Page CreatePage(string name)
        {
            var page = (Page)Activator.CreateInstance(registrations[name].View);
            Wire(page);
            return page;
        }

        /// <summary>Wires a page created by navigation, and the tabs it declares, unless the page says otherwise.</summary>
        internal static void Wire(Page page)
        {
            if (GetAutowireViewModel(page) == null)
                SetAutowireViewModel(page, true);
            if (page is TabbedPage tabbed)
                foreach (var child in tabbed.Children.Where(c => GetAutowireViewModel(c) == null))
                    SetAutowireViewModel(child, true);
        }

        static void Autowire(Page page)
        {
            var viewModelType = registrations.Values.FirstOrDefault(r => r.View == page.GetType()).ViewModel;
            if (viewModelType == null)
                return;
            var navigation = new PageNavigationService(Application.Current, page);
            var constructor = viewModelType.GetConstructors().First();
            // Only INavigationService parameters get a value, the page's own
            // PageNavigationService; every other parameter gets null, where Prism resolves each
            // one from its container.
            var arguments = constructor.GetParameters()
                .Select(p => p.ParameterType == typeof(INavigationService) ? navigation : null).ToArray();
            page.BindingContext = constructor.Invoke(arguments);
        }
    }
}

namespace Prism.DryIoc
{
    using Prism.Ioc;
    using Prism.Mvvm;

    public abstract class PrismApplication : Application
    {
        protected INavigationService NavigationService { get; }

        protected PrismApplication()
        {
            NavigationService = new PageNavigationService(this, null);
            RegisterTypes(new ContainerRegistry());
            OnInitialized();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        class ContainerRegistry : IContainerRegistry
        {
            public void RegisterForNavigation<TView>() where TView : Page => ViewModelLocator.Register(typeof(TView), null);

            public void RegisterForNavigation<TView, TViewModel>() where TView : Page => ViewModelLocator.Register(typeof(TView), typeof(TViewModel));
        }
    }
}

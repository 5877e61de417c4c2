/*
 * Base for the view models: ReactiveObject supplies change notification for Title and IsBusy, and
 * Prism's navigation and destruction hooks are empty virtual methods that subclasses override as
 * needed.
 */
using System;
using System.Reactive.Disposables;
using Prism.Navigation;
using ReactiveUI;

namespace MobileEltaRaSale.ViewModels
{
    public class ViewModelBase : ReactiveObject, INavigationAware, INavigatedAware, IDestructible, IDisposable
    {
        /// <summary>
        /// Dispose releases everything added here in one call; a disposed CompositeDisposable
        /// disposes any item added later immediately.
        /// </summary>
        protected CompositeDisposable Disposables;

        private string _title;
        private bool isBusy;

        public string Title
        {
            get => _title;
            set => this.RaiseAndSetIfChanged(ref _title, value);
        }

        public bool IsBusy
        {
            get => isBusy;
            set => this.RaiseAndSetIfChanged(ref isBusy, value);
        }

        /// <summary>
        /// Only the constructor assigns it.
        /// </summary>
        protected INavigationService NavigationService { get; private set; }

        public ViewModelBase(INavigationService navigationService)
        {
            Disposables = new CompositeDisposable();

            NavigationService = navigationService;
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        public virtual void Destroy()
        {
        }

        public void Dispose()
        {
            Disposables.Dispose();
        }
    }
}

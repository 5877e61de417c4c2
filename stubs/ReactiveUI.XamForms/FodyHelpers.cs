// Stand-in for ReactiveUI.Fody.Helpers (not served; Fody's weaving is not run here): a property
// marked [ObservableAsProperty] follows the observable through its backing field.
using System;
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reflection;

namespace ReactiveUI.Fody.Helpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ObservableAsPropertyAttribute : Attribute
    {
    }

    public static class ObservableAsPropertyExtensions
    {
        public static ObservableAsPropertyHelper<TRet> ToPropertyEx<TObj, TRet>(this IObservable<TRet> item, TObj source,
            Expression<Func<TObj, TRet>> property, TRet initialValue = default, bool deferSubscription = false, IScheduler scheduler = null)
            where TObj : ReactiveObject
        {
            var name = ((MemberExpression)property.Body).Member.Name;
            var field = ((PropertyInfo)((MemberExpression)property.Body).Member).DeclaringType
                .GetField($"<{name}>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
            // initialValue never reaches the field, unlike Fody's woven getter, which returns it.
            return item.Do(value => field.SetValue(source, value))
                .ToProperty(source, name, initialValue, deferSubscription, scheduler ?? RxApp.MainThreadScheduler);
        }
    }
}

/*
 * Base class for bindable models: property setters go through SetValue, which stores the new value
 * and raises PropertyChanged only when it differs from the stored one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MobileEltaRaSale.Models
{
    public class BaseModel : INotifyPropertyChanged
    {
        #region Bindable

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// CallerMemberName fills propertyName with the calling setter's name, so setters pass only
        /// the backing field and the value.
        /// </summary>
        protected void SetValue<T>(ref T backingField, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingField, value))
                return;

            backingField = value;
            OnPropertyChanged(propertyName);
        }

        #endregion Bindable

    }
}

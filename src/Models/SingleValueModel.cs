/*
 * Bindable wrapper for one value of any type T, with change handling through BaseModel.SetValue.
 */
namespace MobileEltaRaSale.Models
{
    public class SingleValueModel<T> : BaseModel
    {
        private T _singleValue;
        public T SingleValue
        {
            get { return _singleValue; }
            set { SetValue(ref _singleValue, value); }
        }
    }
}

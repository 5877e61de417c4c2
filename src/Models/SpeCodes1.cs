/*
 * Bindable holder for a single spe_code1 value, written through BaseModel.SetValue.
 */
namespace MobileEltaRaSale.Models
{
    public class SpeCodes1:BaseModel
    {
        private string _spe_code1;

        public string spe_code1
        {
            get { return _spe_code1; }
            set { SetValue(ref _spe_code1, value); }
        }
    }
}

/*
 * Bindable delivery option: each setter goes through SetValue, so bound views are notified only
 * when a value actually changes, and FullAddress exposes the name for display.
 */
namespace MobileEltaRaSale.Models
{
    public class DeliveryCondition : BaseModel
    {

           
        private string _delivery_cond_id;
        private string _delivery_cond_name; 
        private string _delivery_cond_desc;
        /// <summary>
        /// Price is a double, so SetValue compares old and new prices with exact floating-point
        /// equality.
        /// </summary>
        private double _delivery_cond_price;

        private string _delivery_cond_desc_ru;
        private string _delivery_cond_desc_en;
                   

        public string delivery_cond_id
        {
            get => _delivery_cond_id;
            set => SetValue(ref _delivery_cond_id, value);
        }

        public string delivery_cond_name
        {
            get => _delivery_cond_name;
            set => SetValue(ref _delivery_cond_name, value);
        }


        public string delivery_cond_desc
        {
            get => _delivery_cond_desc;
            set => SetValue(ref _delivery_cond_desc, value);
        }

        public double delivery_cond_price
        {
            get => _delivery_cond_price;
            set => SetValue(ref _delivery_cond_price, value);
        }


        public string delivery_cond_desc_ru
        {
            get => _delivery_cond_desc_ru;
            set => SetValue(ref _delivery_cond_desc_ru, value);
        }


        public string delivery_cond_desc_en
        {
            get => _delivery_cond_desc_en;
            set => SetValue(ref _delivery_cond_desc_en, value);
        }


           /// <summary>
           /// Falls back to an empty string when delivery_cond_name is null; it raises no change
           /// notification of its own, so a view bound to it is not told when the name changes.
           /// </summary>
           public string FullAddress {
              get  {
                    return delivery_cond_name ?? "";   

            }
            
        }

    }
}

/*
 * Advert record whose image URL is built from the URLAPI application resource, not from
 * MGConstants.MainUrl.
 */
using Xamarin.Forms;

namespace MobileEltaRaSale.Models
{
    public class tbl_mg_adv 
    {
        public int adv_id { get; set; }
        public string adv_name { get; set; }
        public string adv_image { get; set; }
        public string avd_desc { get; set; }
        public int adv_type_id { get; set; }

        public  string ImageFullPath
        {
            get
            {

                // Read from Application.Current.Resources on every call, so the resource must
                // exist before any binding reads ImageFullPath.
                string MainUrl = Application.Current.Resources["URLAPI"].ToString();


                // For example, base X and adv_image a.png give X/images/adverts/a.png.
                return string.Format("{0}/images/adverts/{1}", MainUrl, adv_image);
            }

        }
    }
}

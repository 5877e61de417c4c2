/*
 * Bindable customer record, account id, code, name, home phone, first email and the spe_code10
 * code, with every setter routed through BaseModel.SetValue.
 */
using MobileEltaRaSale.Data;
using MobileEltaRaSale.Models;

namespace MobileEltaRaSale.Models
{
    public class tbl_mg_arap : BaseModel
    {

        /// <summary>
        /// Matches PostParams.arap_id, which sends 0 when no customer is set.
        /// </summary>
        private int _arap_id;
        private string _arap_code;
        private string _arap_name;
        private string _arap_tel_home;
        private string _arap_email1;
        private string _spe_code10;

        public int arap_id
        {
            get { return _arap_id; }
            set { SetValue(ref _arap_id, value); }
        }
        public string arap_code
        {
            get { return _arap_code; }
            set { SetValue(ref _arap_code, value); }
        }
        public string arap_name
        {
            get { return _arap_name; }
            set { SetValue(ref _arap_name, value); }
        }
        public string arap_tel_home
        {
            get { return _arap_tel_home; }
            set { SetValue(ref _arap_tel_home, value); }
        }
        public string arap_email1
        {
            get { return _arap_email1; }
            set { SetValue(ref _arap_email1, value); }
        }
        /// <summary>
        /// Carries only spe_code10, unlike the product models, which hold all ten numbered codes.
        /// </summary>
        public string spe_code10
        {
            get { return _spe_code10; }
            set { SetValue(ref _spe_code10, value); }
        }
    }
}

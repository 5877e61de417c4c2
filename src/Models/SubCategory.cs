/*
 * A category node with a code, display name, parent code, image and description. Its children sit
 * in minicategories, so nodes nest into a tree of any depth. IsSubcategoryExists tells a view
 * whether a node has children.
 */
using System.Collections.Generic;

namespace MobileEltaRaSale.Models
{
    public class SubCategory : BaseModel
    {
        private string _spe_code;
        public string spe_code
        {
            get
            {
                return _spe_code;
            }
            set
            {
                SetValue(ref _spe_code, value);
            }
        }
        private string _spe_code_name;
        public string spe_code_name
        {
            get { return _spe_code_name; }
            set
            {
                SetValue(ref _spe_code_name, value);
            }
        }
        private string _master_code;
        public string master_code
        {
            get { return _master_code; }
            set
            {
                SetValue(ref _master_code, value);
            }
        }
        private string _image_name;
        public string image_name
        {
            get { return _image_name; }
            set { SetValue(ref _image_name, value); }
        }
       
        private string _spe_code_desc;
        public string spe_code_desc
        {
            get { return _spe_code_desc; }
            set { SetValue(ref _spe_code_desc, value); }
        }

        private int _cat_type;
        public int cat_type
        {
            get { return _cat_type; }
            set { SetValue(ref _cat_type, value); }
        }

        
        private IList<SubCategory> _minicategories;
        public IList<SubCategory> minicategories
        {
            get { return _minicategories; }
            set { SetValue(ref _minicategories, value); }
        }
        
        

        /// <summary>
        /// Computed on each read. A null or empty minicategories gives false, so a leaf node and a
        /// node whose list was set to null look the same.
        /// </summary>
        public bool IsSubcategoryExists
        {
            get
            {
                if (minicategories != null && minicategories.Count > 0)
                    return true;
                else return false;
            }
        }

        /// <summary>
        /// Starts with an empty, non-null child list, so IsSubcategoryExists is false and callers
        /// can Add without a null check.
        /// </summary>
        public SubCategory()
        {
            this.minicategories = new List<SubCategory>();
            this.spe_code = "";
        }
    }
}

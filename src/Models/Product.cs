/*
 * Bindable catalog product. Assigning material_id looks up the matching basket line in the local
 * database and copies its quantity into Amount. The Amount setter then switches the add button's
 * text, image and colour between the in-basket state (Amount above 0) and the default state.
 * Stock-related display properties are computed from mat_whousetotal_amount on each read.
 */
using MobileEltaRaSale.Data;
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.Services;
using MobileEltaRaSale.ViewModels;
using System;
using System.Reactive.Linq;
using Xamarin.Forms;

namespace MobileEltaRaSale.Models
{
    public class Product : BaseModel
    {
        private float _amount;
        private int _material_id;
        /// <summary>
        /// Created in the constructor; nothing shown in this class calls it.
        /// </summary>
        private readonly DataServices dataServices;

        /// <summary>
        /// Setting this has a side effect. It opens a DataAccess, searches the basket for the id
        /// and, if a line exists, sets Amount from it.
        /// </summary>
        public int material_id
        {
            get { return _material_id; }
            set
            {
                // Stored first so that _material_id already holds the new value when the basket
                // lookup reads it.
                SetValue(ref _material_id, value);

                // Each assignment opens and disposes its own DataAccess, so loading N products
                // makes N separate lookups.
                using (DataAccess db = new DataAccess())
                {
                    var basketLine = db.FindInBusket(_material_id);
                    // With no basket line, Amount and the button state keep their earlier values;
                    // on a fresh object those are 0 and the default text and image.
                    if (basketLine == null)
                        return;
                    // Goes through the Amount setter so the button text, image and colour follow,
                    // for example 3 gives the in-basket state.
                    Amount = basketLine.fich_line_amount;
                }
            }
        }

        /// <summary>
        /// These initial values equal the Amount &lt;= 0 branch, so an item with no basket line
        /// shows the same button as one set to 0.
        /// </summary>
        private string _addButtonImageName = "addthis64px";
        private string _buttonText = "Sebede at";

        private string _material_code;

        public string material_code
        {
            get { return _material_code; }
            set { SetValue(ref _material_code, value); }
        }

        public string material_name { get; set; }

        public string m_cat_name { get; set; }
        public string a_status_name { get; set; }
        
        public int firm_id { get; set; }
        public int m_cat_id { get; set; }
        public int unit_id { get; set; }
        public int a_status_id { get; set; }
        public int mat_whousetotal_id { get; set; }
        public float mat_whousetotal_amount { get; set; }
        public float mat_sale_price { get; set; }
        public float mat_purch_price { get; set; }
        public int wh_id { get; set; }
        public int p_id { get; set; }
       
        public int unit_det_id { get; set; }
        public string unit_det_code { get; set; }
        public string unit_det_name { get; set; }


        public string unit_code { get; set; }
        public string spe_code { get; set; }
        public string group_code { get; set; }
        public string security_code { get; set; }
        public string bar_barcode { get; set; }
        public string spe_code1 { get; set; }
        public string spe_code2 { get; set; }
        /// <summary>
        /// spe_code3 and spe_code10 use SetValue, unlike the neighbouring auto-properties, so only
        /// these two catalog codes pass through BaseModel on change.
        /// </summary>
        private string _spe_code3;
        public string spe_code3
        {
            get { return _spe_code3; }
            set { SetValue(ref _spe_code3, value); }
        }


        public string spe_code4 { get; set; }
        public string spe_code5 { get; set; }
        public string spe_code6 { get; set; }
        public string spe_code7 { get; set; }
        public string spe_code8 { get; set; }
        public string spe_code9 { get; set; }
        private string _spe_code10;

        public string spe_code10
        {
            get { return _spe_code10; }
            set { SetValue(ref _spe_code10, value); }
        }


        public int storeid { get; set; }
        public string mainimagepath { get; set; }
        /// <summary>
        /// True only for stock strictly above 0; 0 or negative counts as out of stock.
        /// </summary>
        public bool InstockExists
        {
            get
            {
                if (mat_whousetotal_amount > 0)
                    return true;
                else return false;
            }
        }

        /// <summary>
        /// Always the opposite of InstockExists. mat_whousetotal_amount is an auto-property, so no
        /// change is raised for this getter when stock changes.
        /// </summary>
        public bool IsDisabled
        {
            get
            {
                if (this.mat_whousetotal_amount <= 0f)
                {
                    return true;

                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Out of stock gives #9d8189 and any positive stock gives white, using the same threshold
        /// as IsDisabled.
        /// </summary>
        public Color IsDisabledColor
        {
            get
            {
                if (this.mat_whousetotal_amount <= 0f)
                {
                    return Color.FromHex("#9d8189");

                }
                else
                {
                    return Color.FromHex("#ffffff");
                }
            }
        }

        /// <summary>
        /// Uses the same X/images/products/mainimagepath pattern as FavoritesProduct. newtext
        /// starts empty and is assigned inside the lambda passed to Observable.FromAsync, and the
        /// getter returns whatever newtext holds after Subscribe.
        /// </summary>
        public string ImageFullPath
        {
            get
            {
                string newtext = "";

                Observable.FromAsync(async (cantok) =>
                {
                    newtext = string.Format("{0}/images/products/{1}", MGConstants.MainUrl, mainimagepath);
                }).Subscribe();

                return newtext;
            }
        }


        private Color _inBusketColor;

        /// <summary>
        /// Amount is both the basket quantity and the switch for the add button's look.
        /// </summary>
        public float Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                SetValue(ref _amount, value);

                // Any positive value, for example 0.5, selects the in-basket state: text Sebetde,
                // the green ok image and red.
                if (value > 0)
                {
                    ButtonText = "Sebetde";
                    AddButtonImageName = "buttonokgreen48px";
                    this.InBusket = Color.Red;
                }

                else
                {
                    // Zero or negative restores the initial text and image and sets blue.
                    ButtonText = "Sebede at";
                    AddButtonImageName = "addthis64px";
                    this.InBusket = Color.Blue;
                }

            }
        }


        public string AddButtonImageName
        {
            get { return _addButtonImageName; }
            set { SetValue(ref _addButtonImageName, value); }
        }

        public string ButtonText
        {
            get { return _buttonText; }
            set { SetValue(ref _buttonText, value); }
        }



        /// <summary>
        /// Set only by the Amount setter, so it keeps its default Color value until Amount is first
        /// assigned.
        /// </summary>
        public Color InBusket
        {
            get { return _inBusketColor; }
            set { SetValue(ref _inBusketColor, value); }
        }

        public string _imageBackColor = "#ffffff";
        /// <summary>
        /// A hex colour string, white by default; nothing in this class changes it.
        /// </summary>
        public string ImageBackColor
        {
            get { return _imageBackColor; }
            set { SetValue(ref _imageBackColor, value); }
        }

        /// <summary>
        /// Combines name and barcode for text search. For example, name Tea and barcode 123 give
        /// "Tea 123"; a null barcode gives "Tea " with a trailing space.
        /// </summary>
        public string SearchString
        {
            get
            {
                return this.material_name + " " + this.bar_barcode;
            }
        }

        /// <summary>
        /// The only constructor; it does not set material_id, so no basket lookup happens until
        /// that property is assigned.
        /// </summary>
        public Product()
        {
            dataServices = new DataServices();
        }
    }
}

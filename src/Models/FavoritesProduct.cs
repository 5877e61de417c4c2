/*
 * Flat product record for the favorites list. It is built by explicit casts from
 * ProductItemViewModel or Product, which copy the same 35 catalog fields. Unlike Product, its
 * setters only store values: none of them call SetValue or raise change notification. Basket state
 * is also not kept, so the Amount, button text and colour that Product tracks are lost in either
 * cast.
 */
using MobileEltaRaSale.Data;
using MobileEltaRaSale.Helpers;
using MobileEltaRaSale.ViewModels;
using Newtonsoft.Json;
using System.Net.Http;
using System.Reactive;
using System.Runtime.Serialization.Json;
using Xamarin.Forms;

namespace MobileEltaRaSale.Models
{
    public class FavoritesProduct : BaseModel
    {
        /// <summary>
        /// Nothing shown in this class reads or writes _amount.
        /// </summary>
        private float _amount;
        private int _material_id;

        /// <summary>
        /// A plain backing-field property; unlike Product.material_id, setting it does no basket
        /// lookup.
        /// </summary>
        public int material_id
        {
            get { return _material_id; }
            set { _material_id = value; }
        }

        public string material_code { get; set; }

        public string material_name { get; set; }

        public string m_cat_name { get; set; }
        public string a_status_name { get; set; }
        public int firm_id { get; set; }
        public int m_cat_id { get; set; }
        public int unit_id { get; set; }
        public int a_status_id { get; set; }
        public int mat_whousetotal_id { get; set; }
        /// <summary>
        /// Stock quantity copied from the source, but InstockExists below ignores it.
        /// </summary>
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
        public string spe_code3 { get; set; }
        public string spe_code4 { get; set; }
        public string spe_code5 { get; set; }
        public string spe_code6 { get; set; }
        public string spe_code7 { get; set; }
        public string spe_code8 { get; set; }
        public string spe_code9 { get; set; }
        public string spe_code10 { get; set; }
        /// <summary>
        /// The store id is copied as is by both casts.
        /// </summary>
        public int storeid { get; set; }
        public string mainimagepath { get; set; }
       

        /// <summary>
        /// Returns true for every favorite whatever mat_whousetotal_amount holds, while Product
        /// derives the same property from stock.
        /// </summary>
        public bool InstockExists
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Built on each read. For example, MainUrl X and mainimagepath p.jpg give
        /// X/images/products/p.jpg. A null MainUrl formats as empty and gives
        /// /images/products/p.jpg.
        /// </summary>
        public string ImageFullPath
        {
            get
            {
                return string.Format("{0}/images/products/{1}", MGConstants.MainUrl, mainimagepath);
            }
        }

        /// <summary>
        /// Makes a new instance from the view model, field by field. Callers must write the cast
        /// explicitly, as in (FavoritesProduct)vm. A null b throws NullReferenceException on the
        /// first member read.
        /// </summary>
        public static explicit operator FavoritesProduct(ProductItemViewModel b)
        {
            var newitem = new FavoritesProduct
            {
                a_status_id = b.a_status_id,
                a_status_name = b.a_status_name,
                bar_barcode = b.bar_barcode,
                firm_id = b.firm_id,
                group_code = b.group_code,
                mainimagepath = b.mainimagepath,
                material_code = b.material_code,
                material_id = b.material_id,
                material_name = b.material_name,
                mat_purch_price = b.mat_purch_price,
                mat_sale_price = b.mat_sale_price,
                mat_whousetotal_amount = b.mat_whousetotal_amount,
                mat_whousetotal_id = b.mat_whousetotal_id,
                m_cat_id = b.m_cat_id,
                m_cat_name = b.m_cat_name,
                p_id = b.p_id,
                security_code = b.security_code,
                spe_code = b.spe_code,
                spe_code1 = b.spe_code1,
                spe_code10 = b.spe_code10,
                spe_code2 = b.spe_code2,
                spe_code3 = b.spe_code3,
                spe_code4 = b.spe_code4,
                spe_code5 = b.spe_code5,
                spe_code6 = b.spe_code6,
                spe_code7 = b.spe_code7,
                spe_code8 = b.spe_code8,
                spe_code9 = b.spe_code9,
                storeid = b.storeid,
                unit_code = b.unit_code,
                unit_det_code = b.unit_det_code,
                unit_det_id = b.unit_det_id,
                unit_det_name = b.unit_det_name,
                unit_id = b.unit_id,
                wh_id = b.wh_id
            };
            // The result shares only string references with b; it holds no link back to the view
            // model.
            return newitem;
        }

        /// <summary>
        /// Same field mapping as the ProductItemViewModel cast. Product.material_id is read, not
        /// set, so no basket lookup happens here. Product's Amount, ButtonText, InBusket and
        /// ImageBackColor are dropped.
        /// </summary>
        public static explicit operator FavoritesProduct(Product b)
        {
            var newitem = new FavoritesProduct
            {
                a_status_id = b.a_status_id,
                a_status_name = b.a_status_name,
                bar_barcode = b.bar_barcode,
                firm_id = b.firm_id,
                group_code = b.group_code,
                mainimagepath = b.mainimagepath,
                material_code = b.material_code,
                material_id = b.material_id,
                material_name = b.material_name,
                mat_purch_price = b.mat_purch_price,
                mat_sale_price = b.mat_sale_price,
                mat_whousetotal_amount = b.mat_whousetotal_amount,
                mat_whousetotal_id = b.mat_whousetotal_id,
                m_cat_id = b.m_cat_id,
                m_cat_name = b.m_cat_name,
                p_id = b.p_id,
                security_code = b.security_code,
                spe_code = b.spe_code,
                spe_code1 = b.spe_code1,
                spe_code10 = b.spe_code10,
                spe_code2 = b.spe_code2,
                spe_code3 = b.spe_code3,
                spe_code4 = b.spe_code4,
                spe_code5 = b.spe_code5,
                spe_code6 = b.spe_code6,
                spe_code7 = b.spe_code7,
                spe_code8 = b.spe_code8,
                spe_code9 = b.spe_code9,
                storeid = b.storeid,
                unit_code = b.unit_code,
                unit_det_code = b.unit_det_code,
                unit_det_id = b.unit_det_id,
                unit_det_name = b.unit_det_name,
                unit_id = b.unit_id,
                wh_id = b.wh_id
            };
            // Later changes to b do not reach this copy.
            return newitem;
        }
    }
}

/*
 * SQLite table row for a basket or order line, keyed by an auto-increment fich_line_id.
 * fich_line_total and fich_line_nettotal are computed on each read and not stored as values.
 * Setting fich_line_amount raises change notices for both totals so bound views refresh.
 */
using SQLite;
using System;

namespace MobileEltaRaSale.Models
{
    public class tbl_mg_order_fich_line : BaseModel
    {
        float _fich_line_amount;
        /// <summary>
        /// SQLite assigns this id when a row is inserted.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int fich_line_id { get; set; }
        public string material_code { get; set; }
        public string material_name { get; set; }
        public float fich_line_amount
        {
            get { return _fich_line_amount; }
            set
            {
                // The amount is stored first, then both totals are announced, because their
                // getters read the new amount.
                SetValue(ref _fich_line_amount, value);
                OnPropertyChanged("fich_line_total");
                OnPropertyChanged("fich_line_nettotal");
            }
        }
        /// <summary>
        /// A plain auto-property, so changing the price alone raises no notice for fich_line_total
        /// or fich_line_nettotal.
        /// </summary>
        public float fich_line_price { get; set; }
        public float fich_line_total
        {
            get
            {
                // For example, price 2.5 and amount 4 give 10.
                return fich_line_price * fich_line_amount;
            }
        }
        public int inv_id { get; set; }
        public int fich_id { get; set; }
        public int material_id { get; set; }
        public string fich_line_desc { get; set; }
        public int unit_det_id { get; set; }
        public int unit_id { get; set; }
        public string unit_det_code { get; set; }
        public float fich_line_disc_prc { get; set; }
        /// <summary>
        /// The discount amount is subtracted as is; fich_line_disc_prc plays no part in the net
        /// total.
        /// </summary>
        public float fich_line_disc_amount { get; set; }
        public float fich_line_nettotal
        {
            get
            {
                // Continuing the example, total 10 with a discount amount of 1.5 gives 8.5; a
                // discount larger than the total gives a negative result.
                return fich_line_total - fich_line_disc_amount;
            }

        }
        public DateTime fich_line_date { get; set; }
        public int service_id { get; set; }
       
        public string fich_line_serialno { get; set; }
        public int mat_inv_line_id { get; set; }
        /// <summary>
        /// Conversion factors copied by MGConverters; nothing in this class applies them.
        /// </summary>
        public float unit_det_conv1 { get; set; }
        public float unit_det_conv2 { get; set; }
        public string image_path { get; set; }

        float _mat_whousetotal_amount;
        /// <summary>
        /// MGConverters does not copy this field, so it is 0 on lines made there until set.
        /// </summary>
        public float mat_whousetotal_amount
        {
            get
            { return _mat_whousetotal_amount; }
            set
            {
                SetValue(ref _mat_whousetotal_amount, value);
            }
        }

    }
}

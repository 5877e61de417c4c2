/*
 * Bindable order line that stores amounts, prices, totals and discounts as decimal. Every property
 * is a backing field written through BaseModel.SetValue. It has no computed members:
 * fich_line_total and fich_line_nettotal are stored values that a caller must set. This differs
 * from tbl_mg_order_fich_line, which uses float and derives both totals.
 */
using System;

namespace MobileEltaRaSale.Models
{
    /// <summary>
    /// Its properties share names with tbl_mg_order_fich_line, but moving values between the two
    /// needs explicit float and decimal casts.
    /// </summary>
    public class OrderLine : BaseModel
    {
        private int _fich_line_id;
        private string _material_code;
        private string _material_name;
        private string _unit_det_code;
        private string _bar_barcode;
        /// <summary>
        /// Decimal amount and price keep exact base-10 values, for example 0.1 times 3 is exactly
        /// 0.3, which float does not guarantee.
        /// </summary>
        private decimal _fich_line_amount;
        private decimal _fich_line_price;
        /// <summary>
        /// Not derived from amount and price in this class; it keeps whatever was last assigned.
        /// </summary>
        private decimal _fich_line_total;
        private int _inv_id;
        private int _fich_id;
        private int _material_id;
        private string _fich_line_desc;
        private int _unit_det_id;
        private decimal _fich_line_disc_prc;
        private decimal _fich_line_disc_amount;
        /// <summary>
        /// Also stored rather than computed, so it can disagree with fich_line_total minus
        /// fich_line_disc_amount if only one of them is updated.
        /// </summary>
        private decimal _fich_line_nettotal;
        /// <summary>
        /// Unassigned DateTime fields hold DateTime.MinValue.
        /// </summary>
        private DateTime _fich_line_date;
        private int _service_id;
        /// <summary>
        /// This expiry date has no counterpart in tbl_mg_order_fich_line.
        /// </summary>
        private DateTime _fich_line_expiredate;
        private string _fich_line_serialno;
        private int _mat_inv_line_id;
        /// <summary>
        /// rep_rate and rep_total are stored side by side; nothing here multiplies one into the
        /// other.
        /// </summary>
        private decimal _rep_rate;
        private decimal _rep_total;
        private int _fich_line_type_id;
        private string _spe_code;
        private string _group_code;
        private string _security_code;

        public int fich_line_id
        {
            get { return _fich_line_id; }
            set { SetValue(ref _fich_line_id, value); }
        }
        public string material_code
        {
            get { return _material_code; }
            set { SetValue(ref _material_code, value); }
        }
        public string material_name
        {
            get { return _material_name; }
            set { SetValue(ref _material_name, value); }
        }
        public string unit_det_code
        {
            get { return _unit_det_code; }
            set { SetValue(ref _unit_det_code, value); }
        }
        public string bar_barcode
        {
            get { return _bar_barcode; }
            set { SetValue(ref _bar_barcode, value); }
        }
        /// <summary>
        /// Changing the amount does not update fich_line_total or fich_line_nettotal here.
        /// </summary>
        public decimal fich_line_amount
        {
            get { return _fich_line_amount; }
            set { SetValue(ref _fich_line_amount, value); }
        }
        public decimal fich_line_price
        {
            get { return _fich_line_price; }
            set { SetValue(ref _fich_line_price, value); }
        }
        /// <summary>
        /// To keep this consistent, set it after both amount and price, for example amount 4 and
        /// price 2.5 give 10.
        /// </summary>
        public decimal fich_line_total
        {
            get { return _fich_line_total; }
            set { SetValue(ref _fich_line_total, value); }
        }
        public int inv_id
        {
            get { return _inv_id; }
            set { SetValue(ref _inv_id, value); }
        }
        public int fich_id
        {
            get { return _fich_id; }
            set { SetValue(ref _fich_id, value); }
        }
        public int material_id
        {
            get { return _material_id; }
            set { SetValue(ref _material_id, value); }
        }
        public string fich_line_desc
        {
            get { return _fich_line_desc; }
            set { SetValue(ref _fich_line_desc, value); }
        }
        public int unit_det_id
        {
            get { return _unit_det_id; }
            set { SetValue(ref _unit_det_id, value); }
        }
        /// <summary>
        /// The percentage and the discount amount are independent fields; neither is derived from
        /// the other.
        /// </summary>
        public decimal fich_line_disc_prc
        {
            get { return _fich_line_disc_prc; }
            set { SetValue(ref _fich_line_disc_prc, value); }
        }
        public decimal fich_line_disc_amount
        {
            get { return _fich_line_disc_amount; }
            set { SetValue(ref _fich_line_disc_amount, value); }
        }
        /// <summary>
        /// For example, total 10 with a discount amount of 1.5 should give 8.5, but only if the
        /// caller assigns it.
        /// </summary>
        public decimal fich_line_nettotal
        {
            get { return _fich_line_nettotal; }
            set { SetValue(ref _fich_line_nettotal, value); }
        }
        public DateTime fich_line_date
        {
            get { return _fich_line_date; }
            set { SetValue(ref _fich_line_date, value); }
        }
        public int service_id
        {
            get { return _service_id; }
            set { SetValue(ref _service_id, value); }
        }
        public DateTime fich_line_expiredate
        {
            get { return _fich_line_expiredate; }
            set { SetValue(ref _fich_line_expiredate, value); }
        }
        public string fich_line_serialno
        {
            get { return _fich_line_serialno; }
            set { SetValue(ref _fich_line_serialno, value); }
        }
        /// <summary>
        /// Copied into tbl_mg_order_fich_line under the same name by MGConverters through
        /// CardLineViewModel.
        /// </summary>
        public int mat_inv_line_id
        {
            get { return _mat_inv_line_id; }
            set { SetValue(ref _mat_inv_line_id, value); }
        }
        public decimal rep_rate
        {
            get { return _rep_rate; }
            set { SetValue(ref _rep_rate, value); }
        }
        public decimal rep_total
        {
            get { return _rep_total; }
            set { SetValue(ref _rep_total, value); }
        }
        /// <summary>
        /// A plain int; this class attaches no meaning to its values.
        /// </summary>
        public int fich_line_type_id
        {
            get { return _fich_line_type_id; }
            set { SetValue(ref _fich_line_type_id, value); }
        }
        public string spe_code
        {
            get { return _spe_code; }
            set { SetValue(ref _spe_code, value); }
        }
        public string group_code
        {
            get { return _group_code; }
            set { SetValue(ref _group_code, value); }
        }
        /// <summary>
        /// The last of the catalog codes carried on the line. Like the others, it passes through
        /// SetValue.
        /// </summary>
        public string security_code
        {
            get { return _security_code; }
            set { SetValue(ref _security_code, value); }
        }

    }
}

/*
 * Converts basket lines held as CardLineViewModel objects into tbl_mg_order_fich_line rows,
 * copying the stored fields one by one.
 */
using MobileEltaRaSale.Models;
using MobileEltaRaSale.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MobileEltaRaSale.Helpers
{
    public class MGConverters
    {
        /// <summary>
        /// Returns a new list of the same length and order as lines; an empty collection gives an
        /// empty list. Only stored fields are copied. fich_line_total and fich_line_nettotal are
        /// computed on the target from price, amount and discount amount, so they follow from the
        /// copied values. mat_whousetotal_amount is not copied and stays 0 on every result.
        /// </summary>
        public static List<tbl_mg_order_fich_line> ConvertToList(ObservableCollection<CardLineViewModel> lines)
        {
            List<tbl_mg_order_fich_line> items = new List<tbl_mg_order_fich_line>();
            // ForEach is the Xamarin.Forms.Internals extension on IEnumerable. Each source line
            // yields exactly one new row, and the rows share no objects with their sources.
            lines.ForEach(c =>
            {
                items.Add(new tbl_mg_order_fich_line
                {
                    fich_id = c.fich_id,
                    fich_line_amount = c.fich_line_amount,
                    fich_line_date = c.fich_line_date,
                    fich_line_desc = c.fich_line_desc,
                    fich_line_disc_amount = c.fich_line_disc_amount,
                    fich_line_disc_prc = c.fich_line_disc_prc,
                    fich_line_id = c.fich_line_id,
                    fich_line_price = c.fich_line_price,
                    fich_line_serialno = c.fich_line_serialno,
                    image_path = c.image_path,
                    inv_id = c.inv_id,
                    material_code = c.material_code,
                    material_id = c.material_id,
                    material_name = c.material_name,
                    mat_inv_line_id = c.mat_inv_line_id,
                    service_id = c.service_id,
                    unit_det_code = c.unit_det_code,
                    unit_det_conv1 = c.unit_det_conv1,
                    unit_det_conv2 = c.unit_det_conv2,
                    unit_det_id = c.unit_det_id,
                    unit_id = c.unit_id
                }
                );
            });
            return items;
        }
    }
}

/*
 * Builds SQL text for order lines, order headers, order status updates and a paged, filtered
 * product list, returning plain strings for a caller to run. Integer arguments are formatted
 * straight into the text, while string arguments go through Quote before they are placed inside
 * single-quoted literals.
 */
using System;

namespace MobileEltaRaSale.Helpers
{
    public static class SqlGenerator
    {
        private static string Quote(string value)
        {
            // Doubling each single quote keeps the value inside its literal, so can't becomes
            // can''t; null stays null, and interpolation then turns it into the empty literal ''.
            return value?.Replace("'", "''");
        }

        public static string GetOrderLines(int fich_id)
        {
            // The left join keeps order lines whose material has no row in the view, and their
            // material columns come back null.
            var sql = @"  SELECT  line.fich_line_id, " +
"  mat.material_code, " +
"  mat.material_name, " +
"  mat.unit_det_code, " +
"  mat.bar_barcode, " +
"  line.fich_line_amount, " +
"  line.fich_line_total,  " +
"  line.inv_id,  " +
"  line.fich_line_price,  " +
"  line.fich_id,  " +
"  line.material_id,  " +
"  line.fich_line_desc,  " +
"  line.unit_det_id,  " +
"  line.fich_line_disc_prc, " +
" line.fich_line_disc_amount,  " +
"  line.fich_line_nettotal,  " +
"  line.fich_line_date,  " +
"  line.service_id,  " +
"  line.fich_line_serialno,  " +
"  line.mat_inv_line_id,  " +
"  line.rep_rate,  " +
"  line.rep_total " +
" FROM tbl_mg_order_fich_line line " +
" left join v_mg_materials_bar_andr mat on mat.material_id = line.material_id ";
            sql += string.Format(" where line.fich_id = {0}", fich_id);
            return sql;
        }

        public static string UpdateOrderStatus(int fich_id, int ord_status_id,
            string ord_status_name,string spe_code,string group_code)
        {
            // For example, status 3 named can't produces ord_status_id = 3,ord_status_name =
            // 'can''t',
            var query = string.Format(" update tbl_mg_order_fich set ord_status_id = {0}," +
                                      "ord_status_name = '{1}',", ord_status_id, Quote(ord_status_name));
            query += $" spe_code = '{Quote(spe_code)}'," +
                     $"group_code = '{Quote(group_code)}' ";
            query += string.Format(" where fich_id = {0}",fich_id);
            return query;
        }

        public static string GetOrderHeadById(int fich_id)
        {
            string sql=string.Format("select * from tbl_mg_order_fich fich " +
                                     "where fich.fich_id = {0}", fich_id);
            return sql;
        }

        public static string GetProductsByParams(string group_code, int startOffset, int numberOfRows,
            string subcategory,string spe_code,string spe_code2)
        {
            // Only active products (a_status_id 1) are listed. A non-empty group_code takes
            // precedence and causes spe_code to be ignored, while subcategory and spe_code2 narrow
            // the group only when they are set and not "all". Each filter is a substring match.
            string query = "select * from v_mg_products " +
                           " where " +
                           " (a_status_id=1)  ";
            if (!string.IsNullOrEmpty(group_code))
            {
                query += $" and (group_code like '%{Quote(group_code)}%')";
                if(!string.IsNullOrEmpty(subcategory)
                   && subcategory!="all")
                {
                    query += $" and (spe_code1 like '%{Quote(subcategory)}%')";
                }
                if(!string.IsNullOrEmpty(spe_code2)
                   && spe_code2!="all")
                {
                    query += $" and (spe_code2 like '%{Quote(spe_code2)}%')";
                }
            }
            else if (!string.IsNullOrEmpty(spe_code))
            {
                query += $" and (spe_code like '%{Quote(spe_code)}%')";
            }

            // Sorting happens before the limit. startOffset is a page index, so page 2 with 20
            // rows gives limit 40,20, which returns rows 41 to 60.
            query += $" order by material_id desc";
            // Add pagination variables
            query += string.Format(" limit {0},{1}", startOffset * numberOfRows, numberOfRows);
            return query;
        }
    }
}

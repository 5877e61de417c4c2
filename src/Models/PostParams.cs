/*
 * Request parameter bag for server calls: customer id, command text, date range, salesman and
 * device. arap_id is explicitly reset to 0 on construction.
 */
using Syncfusion.ListView.XForms;
using System;

namespace MobileEltaRaSale.Models
{
    public class PostParams
    {
        public int arap_id { get; set; }
        public string sqlcommand { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public int salesman_id { get; set; }

        public int device_id { get; set; }
        /// <summary>
        /// DateTime fields stay DateTime.MinValue and the ints stay 0 unless assigned.
        /// </summary>
        public PostParams()
        {
            arap_id = 0;
            
        }
    }

}

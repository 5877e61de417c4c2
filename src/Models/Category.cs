/*
 * Holds product group fields and builds an image address and a display color from them;
 * CommandParams carries the two strings sent with the order status update call.
 */
using MobileEltaRaSale.Helpers;
using System;

namespace MobileEltaRaSale.Models
{
    public class Category
    {
        public int group_id { get; set; }


        public string group_code { get; set; }
        public string group_code_name { get; set; }


        public string group_image { get; set; }

        public string group_desc { get; set; }

        public int group_type_id { get; set; }


        public string ImageFullPath
        {
            get
            {

                // For group_image "a.png" this yields MainUrl followed by
                // "/images/category/a.png".
                return  $"{MGConstants.MainUrl}/images/category/{group_image}"; 


            }
        }
        string backColor;

        public string BackColor {
            get
            {
                var ran = new Random();
                // Each read builds a new random color, so two reads usually differ; for example,
                // 255 formats as "#0000FF".
                return string.Format("#{0:X6}", ran.Next(0x1000000));


            }

        }







    }

    public class CommandParams
    {
        public string sqlcommand { get; set; }
        public string sqlget { get; set; }

    }





}

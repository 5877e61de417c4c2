/*
 * Wraps the local database for basket, favorites and login records: each public method opens its
 * own DataAccess, does its work and disposes it before returning, so no connection state is kept
 * between calls. Basket lines are found by material_id, and the add, increment and decrement
 * methods write the resulting quantity back to the caller's item so it can be displayed. The
 * generic Insert, Update, Delete and GetItems methods pass any model straight to DataAccess.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using MobileEltaRaSale.Data;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.ViewModels;
using Newtonsoft.Json;

namespace MobileEltaRaSale.Services
{
    public class DataServices
    {
        public DataServices()
        {
        }

        public T InsertAndReturnObject<T>(T item)
        {
            using (var db = new DataAccess())
            {
                return db.InsertAndReturnObject<T>(item);
            }

        }

        /// <summary>
        /// Deletes the stored login through DataAccess; nothing is returned, so callers cannot tell
        /// whether a record existed.
        /// </summary>
        public void ClearUserLogin()
        {
            using (var db = new DataAccess()) {
               db.DeleteUserLogin();
            }
        }

        public FavoritesProduct FindInFavorites(int material_id)
        {
            using (var db = new DataAccess())
            {
                return db.FindInFavorites(material_id);
            }
        }


        /// <summary>
        /// A product not yet in the basket is handed to AddItemToCard, which creates the line with
        /// quantity 1; otherwise the stored quantity grows by one, e.g. 3 becomes 4, and
        /// item.Amount is set to match before saving.
        /// </summary>
        public void IncrementAmountCardItem(ProductItemViewModel item)
        {
            using (var db = new DataAccess())
            {
                var dbitem = db.FindInBusket(item.material_id);

                if (dbitem == null)
                {
                    // AddItemToCard opens its own DataAccess while this one is still open.
                    this.AddItemToCard(item);
                    return;
                }

                dbitem.fich_line_amount = dbitem.fich_line_amount + 1;
                item.Amount = dbitem.fich_line_amount;
                db.Update(dbitem);
            }
        }

        /// <summary>
        /// Works on the passed basket line object itself without reloading it, so the caller's copy
        /// must hold the current quantity; it is raised by one and saved.
        /// </summary>
        public void IncrementAmountCardItemInBusket(CardLineViewModel item)
        {
            using (var db = new DataAccess())
            {

                item.fich_line_amount = item.fich_line_amount + 1;
                db.Update(item);
            }
        }

 

        public void DecrementAmountCardItemInBusket(CardLineViewModel item) {
            using (var db = new DataAccess())
            {
                // At zero nothing changes, so the quantity never goes negative; going from 1 to 0
                // also deletes the basket row for that material_id.
                if (item.fich_line_amount > 0)
                {
                    item.fich_line_amount = item.fich_line_amount - 1;
                    if (item.fich_line_amount == 0)
                        this.RemoveItemFromBusket(item.material_id);

                    db.Update(item);
                }
            }
        }


        public void DecrementAmountCardItem(ProductItemViewModel item)
        {
            using (var db = new DataAccess())
            {
                // A product with no basket line is left untouched.
                var dbitem = db.FindInBusket(item.material_id);
                if (dbitem == null)
                    return;

                // Same rule as the basket version: 2 becomes 1 and item.Amount shows 1, while 1
                // becomes 0, which shows 0 and deletes the line through RemoveItemFromBusket.
                if (dbitem.fich_line_amount > 0)
                {
                    dbitem.fich_line_amount = dbitem.fich_line_amount - 1;
                    item.Amount = dbitem.fich_line_amount;
                    if (dbitem.fich_line_amount == 0)
                        this.RemoveItemFromBusket(item.material_id);
                  
                    db.Update(dbitem);
                }
            }
        }

        public void RemoveItemFromBusket(int material_id)
        {
            using (var db = new DataAccess())
            {
                db.DeleteItem(material_id);
            }
        }

        public List<T> GetItems<T>() where T : class, new()
        {
            using (var db = new DataAccess())
            {
                return db.GetList<T>();
            }
        }

       

        /// <summary>
        /// New lines copy name, code, unit, image path, stock total and the sale price as it is at
        /// the moment of adding; the quantity starts at 1, discounts at 0, unit conversions at 1
        /// and fich_id at 0.
        /// </summary>
        public void AddItemToCard(ProductItemViewModel item)
        {
            using (var db = new DataAccess())
            {
        
                var basketLine = db.FindInBusket(item.material_id);
                if (basketLine == null)
                {
                    CardLineViewModel dbitem = new CardLineViewModel();
                    dbitem.fich_id = 0;
                    dbitem.fich_line_amount = 1;
                    dbitem.fich_line_date = DateTime.Now;
                    dbitem.fich_line_disc_amount = 0;
                    dbitem.fich_line_price = item.mat_sale_price;
                    dbitem.fich_line_serialno = "";
                    dbitem.image_path = item.ImageFullPath;
                    dbitem.inv_id = 0;
                    dbitem.material_code = item.material_code;
                    dbitem.material_id = item.material_id;
                    dbitem.material_name = item.material_name;
                    dbitem.mat_inv_line_id = 0;
                    dbitem.service_id = 0;
                    dbitem.unit_det_code = item.unit_det_code;
                    dbitem.unit_det_conv1 = 1;
                    dbitem.unit_det_conv2 = 1;
                    dbitem.unit_det_id = item.unit_det_id;
                    dbitem.unit_id = item.unit_id;
                    dbitem.fich_line_disc_prc = 0;
                    dbitem.fich_line_desc = "";
                    dbitem.mat_whousetotal_amount = item.mat_whousetotal_amount;



                    db.Insert(dbitem);
                    item.Amount = dbitem.fich_line_amount;

                    return;
                }

                // An existing line for the same material_id is incremented instead, so adding a
                // product already present does not create a second line here.
                basketLine.fich_line_amount = basketLine.fich_line_amount + 1;
                db.Update(basketLine);
                item.Amount = basketLine.fich_line_amount;
            }

        }

        /// <summary>
        /// Same steps as the ProductItemViewModel overload, except that mat_whousetotal_amount is
        /// not copied onto the new line.
        /// </summary>
        public void AddItemToCard(Product item)
        {
            using (var db = new DataAccess())
            {
                var basketLine = db.FindInBusket(item.material_id);
                if (basketLine == null)
                {
                    CardLineViewModel dbitem = new CardLineViewModel();
                    dbitem.fich_id = 0;
                    dbitem.fich_line_amount = 1;
                    dbitem.fich_line_date = DateTime.Now;
                    dbitem.fich_line_disc_amount = 0;
                    dbitem.fich_line_price = item.mat_sale_price;
                    dbitem.fich_line_serialno = "";
                    dbitem.image_path = item.ImageFullPath;
                    dbitem.inv_id = 0;
                    dbitem.material_code = item.material_code;
                    dbitem.material_id = item.material_id;
                    dbitem.material_name = item.material_name;
                    dbitem.mat_inv_line_id = 0;
                    dbitem.service_id = 0;
                    dbitem.unit_det_code = item.unit_det_code;
                    dbitem.unit_det_conv1 = 1;
                    dbitem.unit_det_conv2 = 1;
                    dbitem.unit_det_id = item.unit_det_id;
                    dbitem.unit_id = item.unit_id;
                    dbitem.fich_line_disc_prc = 0;
                    dbitem.fich_line_desc = "";
                    db.Insert(dbitem);

                    item.Amount = dbitem.fich_line_amount;

                    return;
                }

                basketLine.fich_line_amount = basketLine.fich_line_amount + 1;
                db.Update(basketLine);
                item.Amount = basketLine.fich_line_amount;

            }

        }

        /// <summary>
        /// Never returns null: an empty collection comes back when DataAccess yields no lines.
        /// </summary>
        public ObservableCollection<CardLineViewModel> GetCardLines()
        {
            ObservableCollection<CardLineViewModel> lines = new ObservableCollection<CardLineViewModel>();

            using (var db = new DataAccess())
            {
                // Passes 0, the same fich_id every new basket line is given in AddItemToCard.
                var basketLines = db.GetBusketLines(0);
                if (basketLines == null)
                    return lines;

                // Lines are copied one by one into a new ObservableCollection while the DataAccess
                // is still open.
                basketLines.ForEach(c => lines.Add(c));
            }

            return lines;
        }

        public void Insert<T>(T item)
        {
            using (var db = new DataAccess())
            {
                db.Insert<T>(item);
            }
        }

        public void Update<T>(T item)
        {
            using (var db = new DataAccess())
            {
                db.Update<T>(item);
            }
        }

        public void Delete<T>(T item)
        {
            using (var db = new DataAccess())
            {
                db.Delete<T>(item);
            }
        }

        /// <summary>
        /// Removes the favorite by material_id alone, matching FindInFavorites, which also looks it
        /// up by that id.
        /// </summary>
        public void DeleteFavoriteItem(int  material_id)
        {


            using (var db = new DataAccess())
            {

                db.DeleteFavoriteItem(material_id);
            }
        }




    }
}

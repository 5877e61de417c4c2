/*
 * Wraps one SQLite-net connection to a local database file and offers generic insert, update,
 * delete and lookup calls, plus hand-written queries for the basket, the favourites and the stored
 * customer rows. The constructor opens the file and creates the four tables it maps, so an
 * instance is ready as soon as it is built. Dispose closes the connection, and the instance should
 * not be used after that. Basket lines are the rows with fich_id 0, and the basket queries filter
 * on that value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using MobileEltaRaSale.Infrastructure;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.ViewModels;
using SQLite;
using Xamarin.Forms;

namespace MobileEltaRaSale.Data
{
    public class DataAccess:IDisposable
    {
        private SQLiteConnection connection;

        public DataAccess()
        {
            var config = DependencyService.Get<IConfig>();
            // The true argument makes SQLite-net store DateTime values as ticks, and the file is
            // created in the configured directory if it does not exist yet.
            connection = new SQLiteConnection(Path.Combine(config.DirectoryDB, "alrinix001.db3"),true);
            // CreateTable only creates a missing table or adds missing columns, so running it on
            // every construction keeps the rows already stored.
            connection.CreateTable<CardLineViewModel>();
            connection.CreateTable<tbl_mg_order_fich>();
            connection.CreateTable<FavoritesProduct>();
            connection.CreateTable<tbl_mg_arap>();
        }

        public void Dispose()
        {
            this.connection.Dispose();
        }

        //DML--->Data Manipulation Lang
        public void Insert<T>(T model)
        {
            connection.Insert(model);
        }

        public int InsertAndReturnID<T>(T model)
        {
            // SQLite-net's Insert returns the number of rows added, not the new key, so the key is
            // read back from the connection.
            connection.Insert(model);
            return connection.ExecuteScalar<int>("select last_insert_rowid()");
        }

        public T InsertAndReturnObject<T>(T item)
        {
            // Returns the same instance it was given; for an AutoIncrement key, SQLite-net writes
            // the new key back into that instance.
            connection.Insert(item);

            return item;
        }

        public void Update<T>(T model)
        {
            connection.Update(model);
        }

        public void Delete<T>(T model)
        {
            connection.Delete(model);
        }

        public T First<T>() where T : class, new()
        {
            // Gives null when the table is empty.
            return this.connection.Table<T>().FirstOrDefault();
        }

        //DQL Data Query Lang
        public List<T> GetList<T>() where T : class, new()
        {
            return this.connection.Table<T>().ToList();
        }

        public T Find<T>(int pk) where T : class, new()
        {
            // Looks the row up by its primary key.
            return this.connection.Find<T>(pk);
        }

        public FavoritesProduct FindInFavorites(int material_id)
        {
            FavoritesProduct favoritesProduct=new FavoritesProduct();
            // The lambda has no await, so it runs during Subscribe and the stored row, or null, is
            // returned.
            Observable.FromAsync(async (c) => {
                // material_id is an int, so formatting it straight into the SQL always yields a
                // plain number.
                string query = string.Format("select * from FavoritesProduct where material_id = {0} ", material_id);
                favoritesProduct = this.connection.Query<FavoritesProduct>(query).FirstOrDefault();
            })
                .Subscribe();
            return favoritesProduct;
        }


        public tbl_mg_order_fich_line FindInBusket(string material_code)
        {
            // The code is bound as a parameter, and LIKE without wildcards matches the whole
            // value, ignoring the case of ASCII letters, while any % or _ inside the code acts as
            // a wildcard.
            var query = "select * from tbl_mg_order_fich_line where material_code like ? and fich_id=0";
            return this.connection.Query<tbl_mg_order_fich_line>(query, material_code).FirstOrDefault();
        }

        public CardLineViewModel FindInBusket(int material_id)
        {
            var query = string.Format("select * from CardLineViewModel where material_id ={0} and fich_id=0", material_id);
            return this.connection.Query<CardLineViewModel>(query).FirstOrDefault();
        }

        public decimal ItemsCountInCart()
        {
            // COUNT always returns exactly one row, so condition is not null here; rows whose
            // fich_line_id is null are not counted, and three basket lines give 3.
            var query = "select count(fich_line_id) as SingleValue from CardLineViewModel where  fich_id=0";
            var condition = this.connection.Query<SingleValueModel<decimal>>(query).FirstOrDefault();
            return condition.SingleValue;
        }

        public void DeleteItem(int material_id)
        {
            // Removes the basket lines (fich_id 0) of this material; lines of saved orders stay.
            var query = string.Format("delete from CardLineViewModel where material_id = {0} and fich_id=0", material_id);
            this.connection.Execute(query);

        }

        public void DeleteUserLogin()
        {
            // With no where clause, every stored tbl_mg_arap row is removed.
            var query = "delete from tbl_mg_arap ";
            this.connection.Execute(query);

        }

        public void DeleteFavoriteItem(int material_id)
        {
            var query = string.Format("delete from FavoritesProduct where material_id = {0}", material_id);
            this.connection.Execute(query);
        }

        public List<CardLineViewModel> GetBusketLines(int fich_id)
        {
            var query = string.Format("select * from CardLineViewModel where fich_id = {0}",fich_id);
            // The date test runs in memory after all lines of the order are loaded, and only lines
            // whose fich_line_date falls on today's local date are kept, so a line stamped
            // yesterday at 23:59 is dropped.
            return this.connection.Query<CardLineViewModel>(query).ToList().Where(f=>f.fich_line_date.Date==DateTime.Today).ToList();
        }
    }
}

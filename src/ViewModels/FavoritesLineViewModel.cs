/*
 * Represents one favorite product in the favorites list, with commands to add it to the cart, open
 * its product page or delete it. Adding stores it through DataServices and switches CartAddedImage
 * to the loaded-cart icon. Deleting removes it from storage by material_id and from the list held
 * by the shared FavoritesViewModel instance. ConvertTo builds an instance from a plain
 * FavoritesProduct by copying each field.
 */
using System;
using System.Reactive;
using MobileEltaRaSale.Models;
using MobileEltaRaSale.Services;
using Prism.Navigation;
using ReactiveUI;

namespace MobileEltaRaSale.ViewModels
{
    public class FavoritesLineViewModel : FavoritesProduct
    {
        readonly DataServices dataServices;

        private string _cartAddedImage;
        public string CartAddedImage
        {
            get { return _cartAddedImage; }
            set { SetValue(ref _cartAddedImage, value); }
        }

        private ReactiveCommand<Unit, Unit> deleteFavoriteItemCommand;
        /// <summary>
        /// Each command is created lazily on first access and cached in its field.
        /// </summary>
        public ReactiveCommand<Unit, Unit> DeleteFavoriyeItemCommand => deleteFavoriteItemCommand ?? (deleteFavoriteItemCommand = ReactiveCommand.Create(DeleteFavoriteItem));

        private ReactiveCommand<Unit, Unit> addToCardCommand;
        public ReactiveCommand<Unit, Unit> AddToCardCommand => addToCardCommand ?? (addToCardCommand = ReactiveCommand.Create(AddItemToCard));

        public INavigationService navigationService { get; set; }

        private ReactiveCommand<Unit, Unit> selectProductCommand;
        public ReactiveCommand<Unit, Unit> SelectProductCommand => selectProductCommand ?? (selectProductCommand = ReactiveCommand.CreateFromObservable(SelectProduct));

        public FavoritesLineViewModel()
        {
            dataServices = new DataServices();
            // Starts with the empty-cart icon name; AddItemToCard replaces it once the add call
            // returns.
            CartAddedImage = "buy_100px";

        }

        void AddItemToCard()
        {
            // The add call receives this line cast to ProductItemViewModel.
            var vm = (ProductItemViewModel)this;
            dataServices.AddItemToCard(vm);
            CartAddedImage = "shopping_cart_loaded";
        }

        IObservable<Unit> SelectProduct()
        {
            // The cast instance gets this line's navigation service before its select command
            // runs, so navigation uses the same service as the list.
            var product = (ProductItemViewModel)this;
            product.navigationService = navigationService;
            return product.SelectProductCommand.Execute();
        }

        void DeleteFavoriteItem()
        {
            // Storage is updated first and then the in-memory list, so the row disappears only
            // after the storage call returns.
            dataServices.DeleteFavoriteItem(material_id);
            FavoritesViewModel.GetInstance().DeleteCardItem(this);
        }

        /// <summary>
        /// Copies every listed field one by one; navigationService is not copied and must be set by
        /// the caller, and CartAddedImage starts at the constructor default.
        /// </summary>
        public static FavoritesLineViewModel ConvertTo(FavoritesProduct b)
        {
            return new FavoritesLineViewModel()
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
        }
    }
}

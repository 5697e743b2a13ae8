using UnityEngine;
using Soomla.Store;

namespace Soomla.Store.Example {
    /// <summary>
    /// This class defines our game's economy, which includes virtual goods, currencies
    /// and virtual store packs.
    /// 
    /// <see cref="https://github.com/Soomla/unity-store/wiki/IStoreAssets"/>
    /// </summary>
    public class Get12Assets : IStoreAssets {
         
        /// <summary>
        /// see parent
        /// </summary>
        public int GetVersion() {
            // This is the version of this asset set. Change it whenever the goods list changes.
            return 1;
        }

        /// <summary>
        /// see parent
        /// </summary>
        public VirtualCurrency[] GetCurrencies() {
            // There are no currencies. The one good is bought with real money through the market.
            return new VirtualCurrency[]{
                
            };
        }

        /// <summary>
        /// see parent
        /// </summary>
        public VirtualGood[] GetGoods() {
            // Only the Android no-ads good is listed. It is a non-consumable lifetime item, so
            // once bought its balance stays above zero, which the restore check reads.
            return new VirtualGood[] {
                NO_ADS_LTVG_GET12_ANDROID                
            };
        }

        /// <summary>
        /// see parent
        /// </summary>
        public VirtualCurrencyPack[] GetCurrencyPacks() {
            // Empty arrays rather than null for packs and categories.
            return new VirtualCurrencyPack[] {
               
            };
        }

        /// <summary>
        /// see parent
        /// </summary>
        public VirtualCategory[] GetCategories() {
            return new VirtualCategory[]{};
        }

        /** Static Final Members **/

       

        /// <summary>
        /// Lifetime VirtualGood: Purchasable with 99 cents.
        /// </summary>
        public static VirtualGood NO_ADS_LTVG_GET12_ANDROID = new LifetimeVG(
            "No Ads",                                                                // name
            "No More Ads!",                                       // description
            "com.alleria.get12.noads",                                         // item id
            new PurchaseWithMarket(                                                  // the way this virtual good is purchased
            new MarketItem(                                         // id
            "com.alleria.get12.noads",              // Android Market product id
            MarketItem.Consumable.NONCONSUMABLE,
            0.99)
            )
        );

        /// <summary>
        /// Lifetime VirtualGood: Purchasable with 99 cents.
        /// </summary>
        public static VirtualGood NO_ADS_LTVG_GET12_iOS = new LifetimeVG(
            "No Ads",                                                                // name
            "No More Ads!",                                       // description
            "com.alleria.get12.noads",                                         // item id
            new PurchaseWithMarket(                                                  // the way this virtual good is purchased
            new MarketItem(
            "NO_ADS",              // iOS AppStore product id
            MarketItem.Consumable.NONCONSUMABLE,
            0.99)
            )
        );
       
    }
}

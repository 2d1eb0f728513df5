/*
 * Shop data: a product of the product table (what it gives, how and for how much it is paid, and
 * for roulettes the weighted reward pool drawn count times), the server's answer to a purchase
 * (ProvideResult, one entry per draw), and the shop's promotion and new-product tags.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
    /// <summary>BILLING is paid through the store with real money; the others name the asset spent.</summary>
    public enum PurchaseMethod { BILLING, GEM, GOLD, BEARPOINT }
    public enum RouletteType { BEARPOINT_ROULETTE }
    public enum NewProductType { NEW, COMING_SOON }

    public class Product
    {
        public string productId;
        public Goods goods;
        public PurchaseMethod purchaseMethod;
        public int price;
        /// <summary>Roulettes only: the roulette type name, the number of draws and the reward pool.</summary>
        public string rouletteType;
        public int count;
        public List<RouletteGoods> rouletteGoods;
    }

    public class RouletteGoods
    {
        public Goods goods;
        public int weight;
    }

    /// <summary>A purchase answer holds one result per given goods in results.</summary>
    public class ProvideResult
    {
        public List<ProvideResult> results;
        public Goods rouletteGoods;
        /// <summary>The inventory entry after the goods were added; null for assets and characters.</summary>
        public InvenGoods invenGoods;
    }

    public class Promotion
    {
        public string productId;
        public int discountPercent;
    }

    public class NewProduct
    {
        public string productId;
        public NewProductType type;
    }
}

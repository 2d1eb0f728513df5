/*
 * Keeps the shop's state for the lobby: the promotions, new-product tags, owned characters and
 * active Live2D skins from the last product refresh, and buys a product. Real-money products are
 * paid through the store first; an unpaid store answer or a server error hands the callback null.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using Neptune.Http;

public class Lobby_Product_Manager : MonoBehaviourInstance<Lobby_Product_Manager>
{
    private List<Promotion> promotions = new List<Promotion>();
    private List<NewProduct> newProducts = new List<NewProduct>();
    private List<Character> ownCharacters = new List<Character>();
    private List<int> live2DSkins = new List<int>();

    public List<Character> GetOwnCharacters
    {
        get { return ownCharacters; }
    }

    public List<NewProduct> GetNewProducts
    {
        get { return newProducts; }
    }

    public Promotion GetPromotion(string productId)
    {
        return promotions.Find(x => x.productId == productId);
    }

    public bool IsActiveLive2D(int skinType)
    {
        return live2DSkins.Contains(skinType);
    }

    /// <summary>Refreshes the shop state; the callback gets the answer, or null on an error.</summary>
    public void UpdateAllProduct(Action<ProductApi.ProductsResult> callback)
    {
        RequestDelegate.request(ProductApi.products(), (err, res) =>
        {
            if (err == null)
            {
                promotions = res.promotions;
                newProducts = res.newProducts;
                ownCharacters = res.ownCharacters;
                live2DSkins = res.live2DSkins;
            }
            callback(err == null ? res : null);
        });
    }

    /// <summary>
    /// Buys product; with applyUser the user's assets are replaced by the server's copy. A store
    /// payment that is not paid ends here with null, as does a server error.
    /// </summary>
    public void PurchaseItem(Product product, Action<ProductApi.PurchaseResult> callback, bool applyUser)
    {
        if (product.purchaseMethod != PurchaseMethod.BILLING)
        {
            Purchase(product, null, callback, applyUser);
            return;
        }
        Store.Pay(product.productId, receipt =>
        {
            if (receipt == null)
            {
                ArchLogger.Warning("[Lobby_Product_Manager] store payment not paid: " + product.productId);
                callback(null);
                return;
            }
            Purchase(product, receipt, callback, applyUser);
        });
    }

    private void Purchase(Product product, string receipt, Action<ProductApi.PurchaseResult> callback, bool applyUser)
    {
        RequestDelegate.request(ProductApi.purchase(product.productId, receipt), (err, res) =>
        {
            if (err != null)
            {
                callback(null);
                return;
            }
            if (applyUser)
            {
                Lobby.inst.user.Update(res.user);
            }
            callback(res);
        });
    }
}

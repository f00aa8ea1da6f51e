/*
 * Keeps a purchase flag and a JSON list of bought SKUs in KVStorage, flushing after each write.
 */
using System.Text;
using SimpleJSON;
using UnityEngine;

public static class IapStrategy
{
    private const string KEY_IS_PURCHASED = "is_purchased";
    public const string KEY_IAP_PURCHASED_SKU_LIST = "iap_purchased_sku_list";

    private static bool IsPurchased
    {
        get;
        set;
    }

    /// <summary>
    /// Reads storage on every call and refreshes the cached property, so the value tracks what is
    /// stored.
    /// </summary>
    public static bool GetIsPurchased()
    {
        IsPurchased = KVStorage.GetBool(KEY_IS_PURCHASED, false);
        return IsPurchased;
    }

    /// <summary>
    /// Writes and flushes only when the stored flag is not already true.
    /// </summary>
    public static void SetPurchased()
    {
        if (GetIsPurchased())
            return;
        KVStorage.SetBool(KEY_IS_PURCHASED, true);
        KVStorage.Flush();
        IsPurchased = true;
    }

    public static void RecordPurchasedSKU(string sku, float price)
    {
        string purchasedSKUList = KVStorage.GetString(KEY_IAP_PURCHASED_SKU_LIST, "");
        JSONArray jsonArray = new JSONArray();
        // If parsing gives no node, the fresh empty array is kept. Each call appends one sku/price
        // entry, so repeat purchases add duplicate entries.
        JSONNode jsonNode = JSON.Parse(purchasedSKUList);
        if (jsonNode != null)
            jsonArray = jsonNode.AsArray;
        JSONObject new_sku = new JSONObject();
        new_sku.Add("sku", sku);
        new_sku.Add("price", price);
        jsonArray.Add(new_sku);
        KVStorage.SetString(KEY_IAP_PURCHASED_SKU_LIST, jsonArray.ToString());
        KVStorage.Flush();
    }
}

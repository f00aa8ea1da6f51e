/// <summary>
/// Keeps only the last SKU passed to RecordPurchasedAction in KVStorage; each call overwrites the
/// previous value and flushes it at once.
/// </summary>
public class TestHelper
{
    // cache last purchased sku
    private const string KEY_LAST_PURCHASED_SKU = "last_purchased_sku";

    private static string[] coinSkus = new string[] {"coin_2", "coin_5", "coin_10", "coin_20", "coin_40", "special_offer", "special_offer_new"};
    private static string[] bundleSkus = new string[] {"beginner_bundle", "big_bundle", "super_bundle", "mega_bundle", "giant_bundle", "special_super_bundle"};


    public static void RecordPurchasedAction(string sku)
    {
        KVStorage.SetString(KEY_LAST_PURCHASED_SKU, sku);
        KVStorage.Flush();
    }
}

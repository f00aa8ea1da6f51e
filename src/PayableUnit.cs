/*
 * Describes one purchasable product by its SKU and what it grants. Values are set only by the
 * Create overloads, and each overload fills a different group of properties. The rest keep their
 * defaults of zero, false or null. Units are compared by SKU alone.
 */
using System;

public struct PayableUnit
{
    public string Sku { get; private set; }
    public float Price { get; private set; }
    public int Coins { get; private set; }
    public int Credits { get; private set; }
    public int Bombs { get; private set; }
    public int Hints { get; private set; }
    public int BigHints { get; private set; }
    public string Banner { get; private set; }
    public string Bonus { get; private set; }
    public bool IsEnterShow { get; private set; }
    public bool IsLevelOrder { get; private set; }
    public int FreeLevels { get; private set; }
    public int LimitTime { get; private set; }
    public float OldPrice { get; private set; }
    public int Off { get; private set; }

    public static PayableUnit Create(string sku, float price, int coins)
    {
        PayableUnit unit = new PayableUnit();

        unit.Sku = ConvertSku(sku);
        unit.Price = price;
        unit.Coins = coins;

        return unit;
    }

    /// <summary>
    /// A call with only sku, price and coins binds to the three-argument overload, not this one.
    /// IsEnterShow then stays false, and Banner and Bonus stay null instead of being set to true
    /// and empty.
    /// </summary>
    public static PayableUnit Create(string sku, float price, int coins, bool isEnterShow = true, string banner = "", string bonus = "", 
        int bombs = 0, int hints = 0, int bigHints = 0)
    {
        PayableUnit unit = new PayableUnit();

        unit.Sku = ConvertSku(sku);
        unit.Price = price;
        unit.Coins = coins;
        unit.Bombs = bombs;
        unit.Hints = hints;
        unit.BigHints = bigHints;
        unit.Banner = banner;
        unit.Bonus = bonus;
        unit.IsEnterShow = isEnterShow;

        return unit;
    }

    public static PayableUnit Create(string sku, float price, bool isLevelOrder, int freeLevels, bool isEnterShow)
    {
        PayableUnit unit = new PayableUnit();

        unit.Sku = ConvertSku(sku);
        unit.Price = price;
        unit.IsLevelOrder = isLevelOrder;
        unit.FreeLevels = freeLevels;
        unit.IsEnterShow = isEnterShow;

        return unit;
    }

    public static PayableUnit Create(string sku, float price, float oldPrice, int coins, int hints, int limitTime, int off)
    {
        PayableUnit unit = new PayableUnit();

        unit.Sku = ConvertSku(sku);
        unit.Price = price;
        unit.OldPrice = oldPrice;
        unit.Coins = coins;
        unit.Hints = hints;
        unit.LimitTime = limitTime;
        unit.Off = off;

        return unit;
    }

    private static string ConvertSku(string sku)
    {
        return sku;
    }

    /// <summary>
    /// SKUs are compared with ordinal, case-sensitive matching. Price and contents are ignored, so
    /// two units with the same SKU are equal.
    /// </summary>
    public static bool Equals(PayableUnit unitA, PayableUnit unitB)
    {
        return string.Equals(unitA.Sku, unitB.Sku);
    }

    public bool IsNoAdUnit()
    {
        // Only an exact match counts, so "NO_ADS" is not an ad-removal unit.
        return string.Equals(this.Sku, "no_ads");
    }
}

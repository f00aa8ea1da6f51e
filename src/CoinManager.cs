/*
 * Displays a coin count: Show stores the number and writes it into coinText, and GetIcon hands out
 * the coin Image; nothing here changes the count.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 金币管理，目前仅展示，未包含金币新增、消费等逻辑
/// </summary>
public class CoinManager : MonoSingleton<CoinManager>
{
    [SerializeField]
    private Image coin;
    
    [SerializeField]
    private Text coinText;

    /// <summary>
    /// 金币数量
    /// </summary>
    private int coins;

    public void Show(int coinCount)
    {
        coins = coinCount;
        
        ShowCoins();
    }
    
    private void ShowCoins()
    {
        coinText.text = coins.ToString();
    }

    public Image GetIcon()
    {
        return coin;
    }
}

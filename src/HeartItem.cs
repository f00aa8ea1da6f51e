/*
 * Shop entry that sells hearts for coins. Init sets the entry's heart count, price, icon and
 * button handler, and Dispose removes the handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeartItem : MonoBehaviour
{
    [SerializeField]
    private Text heartText;

    [SerializeField]
    private Text priceText;

    [SerializeField]
    private Button buyButton;

    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private Sprite[] icons;

    private int price;
    private int heartCount;

    public void Init(int index)
    {
        this.heartCount = index + 1;
        // Price grows with the index: index 0 gives 1 heart for 20 coins, and index 2 gives 3
        // hearts for 60 coins. icons must have an entry at that index.
        this.price = (index + 1) * 20;

        this.iconImage.sprite = icons[index];
        this.iconImage.SetNativeSize();

        this.heartText.text = this.heartCount.ToString();
        this.priceText.text = this.price.ToString();

        this.buyButton.onClick.AddListener(BuyButtonClicked);
    }

    public void Dispose()
    {
        this.buyButton.onClick.RemoveAllListeners();
    }

    private void BuyButtonClicked()
    {
        int playerCoins = GameData.GetUserCoins();
        var strengthController = MonoSingleton<StrengthController>.Instance;

        if (playerCoins >= this.price && strengthController.GetHeartCount() < strengthController.GetMaxHeartCount())
        {
            GameData.AddUserCoins(-this.price);
            MonoSingleton<StrengthController>.Instance.AddHeart(this.heartCount);
            AddHeartAction.AddHearts(this.heartCount, Vector3.zero);
        }

        // This check runs after any purchase attempt. The coin shop opens when coins were too few,
        // or when this buy leaves too few for another.
        if (GameData.GetUserCoins() < this.price)
        {
            ShopDialog.ShowDialog(ShopType.Coin, null);
        }
    }
}

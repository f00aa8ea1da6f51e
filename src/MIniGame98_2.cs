/*
 * Tracks a pool's paper, water and lights. The paper appears when it is added. Once the liquid is
 * in, the paper shows one of two sprites, chosen by whether the light is on, and it changes again
 * whenever the switch is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class MIniGame98_2 : MiniGame
{
    [SerializeField] private Image paper = null;
    [SerializeField] private Sprite paper2147 = null;
    [SerializeField] private Sprite paper2890 = null;
    [SerializeField] private Image water = null;
    [SerializeField] private Sprite waterBlue = null;
    [SerializeField] private Image light = null;
    [SerializeField] private Image light2 = null;
    [SerializeField] private Sprite lightOpen = null;
    [SerializeField] private Sprite lightClose = null;
    private bool haveLiquidMedicine = false;

    // 添加了纸
    public void AddPaper()
    {
        paper.gameObject.SetActive(true);
    }
    // 添加了药水，纸会根据灯的状态显示不同的数字
    public void AddLiquidMedicine()
    {
        water.sprite = waterBlue;
        haveLiquidMedicine = true;
        // The switch state is read from the light's current sprite: adding the liquid while that
        // sprite is lightOpen picks paper2890, and any other sprite picks paper2147.
        paper.sprite = light.sprite == lightOpen ? paper2890 : paper2147;
    }

    public void TriggerSwitch(bool open)
    {
        light.sprite = open ? lightOpen : lightClose;
        light2.sprite = open ? lightOpen : lightClose;
        // 纸根据参数来改变显示的图片
        if (!haveLiquidMedicine) return;
        // Before the liquid is added, the switch changes only the two light sprites.
        paper.sprite = open ? paper2890 : paper2147;
    }
}

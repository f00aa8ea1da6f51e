/*
 * Matching puzzle with two rows of buttons. Each button cycles its icon through iconSprites. It is
 * solved when every position in row 1 shows the same sprite index as row 2. Then the lights turn
 * green, the box buttons are disabled, the box shows its open sprite and the collection appears,
 * and the mini game closes 0.3s later through Timer.
 */
using UnityEngine;
using UnityEngine.UI;
using Escape.Core;

public class Password_Box : MonoBehaviour
{
    [SerializeField] private MiniGame miniGame;
    [SerializeField] private Image[] lights;
    [SerializeField] private Sprite greenLight;
    [SerializeField] private Button[] boxButtons_1;
    [SerializeField] private Button[] boxButtons_2;
    [SerializeField] private Image[] icons_1;
    [SerializeField] private Image[] icons_2;
    [SerializeField] private Sprite[] iconSprites;
    [SerializeField] private int[] currentAnswer_1;
    [SerializeField] private int[] currentAnswer_2;
    [SerializeField] private Button[] boxButtons;
    [SerializeField] private Image box;
    [SerializeField] private Sprite boxOpen;
    [SerializeField] private GameObject collection;

    void Start()
    {
        // boxButtons_2 is indexed with the same i, so it must be at least as long as boxButtons_1.
        for (int i = 0; i < boxButtons_1.Length; i++)
        {
            int index = i;
            boxButtons_1[i].onClick.AddListener(()=> 
            {
                OnBoxBgClick_1(index);
            });
            boxButtons_2[i].onClick.AddListener(()=> 
            {
                OnBoxBgClick_2(index);
            });
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < boxButtons_1.Length; i++)
        {
            boxButtons_1[i].onClick.RemoveAllListeners();
            boxButtons_2[i].onClick.RemoveAllListeners();
        }
    }

    private void OnBoxBgClick_1(int index)
    {
        // The index wraps to 0 after the last sprite. With 4 sprites, 3 becomes 0.
        currentAnswer_1[index] = (currentAnswer_1[index] == iconSprites.Length - 1) ? 0 : currentAnswer_1[index] + 1;
        icons_1[index].sprite = iconSprites[currentAnswer_1[index]];
        CheckAnswer();
    }

    private void OnBoxBgClick_2(int index)
    {
        // Same cycle as row 1, applied to the second row's answers and icons.
        currentAnswer_2[index] = (currentAnswer_2[index] == iconSprites.Length - 1) ? 0 : currentAnswer_2[index] + 1;
        icons_2[index].sprite = iconSprites[currentAnswer_2[index]];
        CheckAnswer();
    }

    private void CheckAnswer()
    {
        // Only currentAnswer_1's length is compared, and the check runs only after a click, so
        // rows that start equal are not detected until then.
        for (int i = 0; i < currentAnswer_1.Length; i++)
        {
            if (currentAnswer_1[i] != currentAnswer_2[i])
            {
                return;
            }
        }
        foreach (var item in lights)
        {
            item.sprite = greenLight;
        }
        // Closing is delayed 0.3s, so the green lights and open box are visible first. The timer
        // is scheduled with this component as its owner.
        Timer.Schedule(0.3f, () => 
        {
            miniGame.Close();
        }, this);
        for (int i = 0; i < boxButtons.Length; i++)
        {
            boxButtons[i].interactable = false;
        }
        box.sprite = boxOpen;
        // SetNativeSize resizes the image to the open sprite's own dimensions.
        box.SetNativeSize();
        collection.SetActive(true);
    }
}

/*
 * Holds a button's id, connected ids and line image, and once Init subscribes its click, passes
 * itself to the DrawLine_078 on every click.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ドットの位置にセットする
/// </summary>
public class DrawLineButton : MonoBehaviour
{
    [SerializeField]
    private int myId;

    [SerializeField]
    public int[] connectIds;

    [SerializeField]
    private Button myButton;

    [SerializeField]
    private DrawLine_078 drawLine;

    [SerializeField]
    private Image line;

    public void Init()
    {
        myButton.onClick.AddListener(OnMyButtonClick);
    }

    public void Dispose()
    {
        // Removes every onClick listener, including any added outside Init; calling Init twice
        // without this in between would register the handler twice.
        myButton.onClick.RemoveAllListeners();
    }

    void OnMyButtonClick()
    {
        drawLine.OnButtonClick(this);
    }

    public Image GetLine()
    {
        return line;
    }

    public int GetMyId()
    {
        return myId;
    }

    public int[] GetConnectIds()
    {
        return connectIds;
    }
}

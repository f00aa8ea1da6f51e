using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


/// <summary>
/// Handle that turns in 90-degree steps; it is solved when its step count equals id.
/// </summary>
public class Handle_040 : MonoBehaviour
{
    [SerializeField] private Button myButton;
    [SerializeField] private Image rotateImage;
    [SerializeField] private HandleParent handleParent;
    [SerializeField] private int id;
    private int myId;
    public void Init()
    {
        myButton.onClick.AddListener(OnMyButtonClick);
    }
    
    public void Dispose()
    {
        myButton.onClick.RemoveAllListeners();
    }

    void OnMyButtonClick()
    {
        // myId cycles 0,1,2,3,0, so id must be in 0..3 to be reachable.
        if (myId>=3)
        {
            myId = 0;
        }
        else
        {
            myId++;
        }
        // Angle is -90 * myId, e.g. step 3 gives -270; the answer is checked only once the tween
        // ends.
        rotateImage.rectTransform.DORotate(new Vector3(0, 0, -90 * myId), 0.3f).OnComplete(delegate { handleParent.CheckAnswer(); });
    }

    public bool OnEquation()
    {
        return id==myId;
    }
}

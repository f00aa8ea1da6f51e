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
    private int currentStep;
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
        // currentStep cycles 0,1,2,3,0, so id must be in 0..3 to be reachable.
        if (currentStep>=3)
        {
            currentStep = 0;
        }
        else
        {
            currentStep++;
        }
        // Angle is -90 * currentStep, e.g. step 3 gives -270; the answer is checked only once the tween
        // ends.
        rotateImage.rectTransform.DORotate(new Vector3(0, 0, -90 * currentStep), 0.3f).OnComplete(delegate { handleParent.CheckAnswer(); });
    }

    public bool IsEquation()
    {
        return id==currentStep;
    }
}

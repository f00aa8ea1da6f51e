using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class L22_Box : Element
{
    [SerializeField] private Stage022 stage;
    [SerializeField] private Button boxBtn;
    [SerializeField] private BoxCollider2D collider;

    protected override void Awake()
    {
        base.Awake();
        boxBtn.onClick.AddListener(stage.OpenMission1);
    }

    private void OnDestroy()
    {
        boxBtn.onClick.RemoveAllListeners();
    }
    
    public override void CombineElement(Element element)
    {
        base.CombineElement(element);
        BeTrigger(element);
    }
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (isDragging)
        {
            return;
        }
        
        if (elementType == ElementType.Affected)
        {
            CombineElement( StageBase.Instance.BaseChooseItem);
        }
    }
    
    private void BeTrigger(Element element)
    {
        if (element == null)
        {
            DialogManager.ShowDialog(DialogType.Toast, new ToastContext("I can't reach it."));
            return;
        }

        if (element.id == id)
        {
            Destroy(element.gameObject);
            StageBase.Instance.BaseChooseItem = null;
            InitiativeCollectItem();
            collider.enabled = false;
            boxBtn.enabled = true;
        }
        else
        {
            DialogManager.ShowDialog(DialogType.Toast, new ToastContext("I can't reach it."));
        }
#if UNITY_ANDROID || UNITY_IOS
        StageBase.Instance.BaseItemBar.UnChooseItem();
#endif
    }
    
    
    public override void OnBeginDrag(PointerEventData eventData)
    {
        
    }

    public override void OnDrag(PointerEventData eventData)
    {
        
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
 
    }

    public override void ChooseItem()
    {
    }

    public override void UnChooseItem()
    {
        chooseSequene?.Kill();
    }
}

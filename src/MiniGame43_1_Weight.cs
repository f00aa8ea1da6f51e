/*
 * A draggable weight: Init sets its id, its value, its starting area and the layer it is dragged
 * in. A drag lifts the weight into that layer and makes it follow the pointer. On release it hands
 * itself to checkAreaAction, which either calls SetNewArea with a new area or sends it back to
 * beforeDragParent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class MiniGame43_1_Weight : MonoBehaviour, IDragHandler,IBeginDragHandler,IEndDragHandler,IPointerDownHandler
{
    public int weightValue;

    [SerializeField]
    private Text IdText;

    public Action<MiniGame43_1_Weight> checkAreaAction;

    public int ID
    {get; private set;}
    public MiniGame43_1_WeightArea currentArea
    {get; private set;}
    public RectTransform rectTransform
    {get; private set;}

    public RectTransform beforeDragParent
    { get; private set; }
    public RectTransform onDragParent
    { get; private set; }

    private Canvas canvas;
    
    public void Init(int id,int weightValue, MiniGame43_1_WeightArea weightArea, RectTransform beforeDragParent, RectTransform onDragParent)
    {
        canvas = GameObject.Find("GameController").GetComponent<Canvas>();
        rectTransform = GetComponent<RectTransform>();

        ID = id;
        this.weightValue = weightValue;
        this.onDragParent = onDragParent;
        
        SetNewArea(weightArea, beforeDragParent);
        // Labels count from 1, so id 0 shows "1".
        IdText.text = (id + 1).ToString();

    }

    public void OnDrag(PointerEventData eventData)
    {
        // The pointer is mapped through Camera.main to a world point, and z is flattened to 0.
        Vector3 worldPosition = Camera.main.ScreenToWorldPoint(eventData.position);
        rectTransform.position = new Vector3(worldPosition.x, worldPosition.y, 0);
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        rectTransform.SetParent(onDragParent);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        checkAreaAction?.Invoke(this);
    }

    public void SetNewArea(MiniGame43_1_WeightArea areaType, RectTransform parent)
    {
        currentArea = areaType;
        rectTransform.SetParent(parent);

        // beforeDragParent is where a rejected drop returns the weight.
        beforeDragParent = parent;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        SoundHelper.PlaySound("item_click_up");
    }
}

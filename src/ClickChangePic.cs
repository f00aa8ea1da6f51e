/*
 * Cycles an image through a list of sprites on each click, then runs one stored callback, either
 * always or only when the shown sprite equals the answer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickChangePic : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Image image;
    [SerializeField] private List<Sprite> sprites;
    [SerializeField] private Sprite answer;
    private Action callBack;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Advances with wraparound. With three sprites, index 2 becomes (2+1)%3 = 0. A sprite not
        // in the list restarts at 0.
        var index = sprites.Contains(image.sprite) ? (sprites.IndexOf(image.sprite) + 1) % sprites.Count : 0;

        image.sprite = sprites[index];

        DoCallBack();
    }

    public Sprite GetCurrentSprite()
    {
        return image.sprite;
    }

    public void AddCallBack(Action action)
    {
        // Replaces any earlier callback rather than adding to it.
        callBack = action;
    }

    public bool CheckAnswer()
    {
        // With no answer set, any sprite counts as correct.
        if (answer == null)
            return true;
        return answer == image.sprite;
    }
    private void DoCallBack()
    {
        if (answer != null)
            if (answer == image.sprite)
                callBack?.Invoke();
            else { }
        else
            callBack?.Invoke();
    }

}

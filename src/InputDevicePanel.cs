/*
 * Hosts the password keypad popup: the caller sets the stage, the slide target and the callbacks,
 * then Init hands them and the answer to the WordPreviewer, lays out its cells and wires the close
 * button. Close plays a fade and shrink-into-the-input animation, then destroys the panel. The
 * WordPreviewer also calls Close, with a completion, once the answer is right.
 */
using System;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 輸入裝置-面板
/// </summary>
public class InputDevicePanel : MonoBehaviour
{
    [SerializeField]
    private WordPreviewer wordPreviewer;
    [SerializeField]
    private Button closeButton;

    private StageBase stageBase;
    private RectTransform moveRect;
    private bool isLeftMove;
    private Vector3 endPos;
    private Transform passwordInput;
    private Action callBack;
    private Action successCallback;
    
    /// <summary>
    /// Set* values are only forwarded here, so SetStage, SetMoveRect and SetCallBack must run
    /// before Init. inputTransform is also the spot Close flies the panel back to.
    /// </summary>
    public void Init(Transform inputTransform, string answer)
    {
        passwordInput = inputTransform;
        wordPreviewer.SetStage(stageBase);
        wordPreviewer.SetMoveRect(moveRect, isLeftMove);
        wordPreviewer.SetCallBack(callBack, successCallback);
        wordPreviewer.Init(answer);
        wordPreviewer.Layout();
        
        closeButton.onClick.AddListener(OnCloseButton);
    }

    public void Dispose()
    {
        closeButton.onClick.RemoveAllListeners();
    }

    public void OnCloseButton()
    {
        Close();
    }
    
    /// <summary>
    /// Fades this object's Image over 0.1s, then for 0.5s scales to (0,0,1) while easing toward the
    /// password input. Only after that does it remove listeners, destroy the panel and run
    /// completion.
    /// </summary>
    public void Close(Action completion = null)
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(GetComponent<Image>().DOFade(0f, .1f));
        seq.Append(transform.DOScale(Vector3.forward, .5f));
        seq.Join(transform.DOMove(passwordInput.position, .5f).SetEase(Ease.OutCubic));
        seq.AppendCallback(() =>
        {
            Dispose();
            GameObject.Destroy(gameObject);
            completion?.Invoke();
        });
    }

    public void SetStage(StageBase stage)
    {
        stageBase = stage;
    }

    public void SetMoveRect(RectTransform rect, bool leftMove)
    {
        moveRect = rect;
        isLeftMove = leftMove;
    }

    public void SetCallBack(Action action, Action successAction)
    {
        callBack = action;
        successCallback = successAction;
    }
}

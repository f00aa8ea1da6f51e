/*
 * Opens a password panel when the input button is pressed. Init supplies the stage and the answer,
 * and AddCallBack supplies a hook that runs once the panel is in place. Each click instantiates a
 * new panel from passwordLock and grows and moves it with a DOTween sequence. The sequence then
 * hands the panel the stage, the move rect, the answer and two callbacks.
 */
using System;
using Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PassWordInput : MonoBehaviour
{
    [SerializeField]
    private GameObject passwordLock;
    [SerializeField]
    private RectTransform passwordLockParent;
    [SerializeField]
    private Button inputButton;
    [SerializeField]
    private RectTransform moveRect;
    [SerializeField]
    private bool leftMove;

    private Sequence tweener;
    [SerializeField]
    private string answerStr;

    Escape.Core.StageBase stageBase;
    System.Action _callBack;

    void Start()
    {
        this.inputButton.onClick.AddListener(OnPassWordInputClicked);        
    }

    void OnDestroy()
    {
        Dispose();
    }

    public void Init(Escape.Core.StageBase stage, string answer)
    {
        stageBase = stage;
        answerStr = answer;
    }

    public void Dispose()
    {
        this.inputButton.onClick.RemoveAllListeners();
    }

    public void AddCallBack(Action callback)
    {
        _callBack = callback;
    }

    protected virtual void OnPassWordInputClicked()
    {
        var _password = GameObject.Instantiate(this.passwordLock, this.passwordLockParent);
        _password.gameObject.SetActive(true);
        _password.transform.position = this.transform.position;
        // Scale (0, 0, 1) hides the panel in x and y. The zero-duration fade makes it transparent
        // before the sequence starts.
        _password.transform.localScale = Vector3.forward;
        _password.transform.position = this.transform.position;
        _password.GetComponent<Image>().DOFade(0f, 0f);
        

        this.tweener = DOTween.Sequence();

        // Scale and move run together for 0.5 s, then the fade to 0.3 alpha runs for 0.1 s. Only
        // after that is the panel set up.
        this.tweener
            .Append(_password.transform.DOScale(1, 0.5f))
            .Join(_password.transform.DOMove(Vector3.zero, 0.5f))
            .Append(_password.GetComponent<Image>().DOFade(0.3f, 0.1f))
            .AppendCallback(() =>
            {
                _callBack?.Invoke();
                InputDevicePanel _panel = _password.GetComponent<InputDevicePanel>();
                _panel.SetStage(stageBase);
                _panel.SetMoveRect(this.moveRect, this.leftMove);
                _panel.SetCallBack(
        () =>
        {
            // The first callback reports success, with this object as the payload. The second
            // removes the input button's listeners.
            Core.Reg.EventDispatcher.DispatchEvent<GameObject>(Core.Events.AppEventType.MiniGame_Succeed_CallBack, this.gameObject);
        },
        () =>
        {
            Dispose();
        });
                _panel.Init(this.transform, this.answerStr);
            }
            );
    }
}

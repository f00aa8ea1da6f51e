/*
 * Two dials step by rotate degrees per click, and index_1 and index_2 count the steps modulo 360 /
 * rotate. Open snaps both circles to their current angles. When a click leaves both indices at
 * zero, the buttons are disabled and faded, and the element and its collider are enabled. Each
 * dial owns a sequence that is reset on every click.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame89_4 : MiniGame
{
    [SerializeField] private Button btn1;
    [SerializeField] private Button btn2;

    [SerializeField] private Image circle1;
    [SerializeField] private Image circle2;

    [SerializeField] private int index_1;
    [SerializeField] private int index_2;
    [SerializeField] private int rotate;

    [SerializeField] private Element _element;

    [SerializeField] private BoxCollider2D _collider2D;

    private Sequence sequence1;
    private Sequence sequence2;
    private Sequence sequence3;

    public override void Open()
    {
        base.Open();

        // Sets the angle directly from index times rotate, so reopening shows the saved state
        // without animating.
        circle1.transform.rotation = Quaternion.Euler(Vector3.forward * index_1 * rotate);
        circle2.transform.rotation = Quaternion.Euler(Vector3.forward * index_2 * rotate);
    }

    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        btn1.onClick.AddListener(() => { OnClickBtn(1); });
        btn2.onClick.AddListener(() => { OnClickBtn(2); });
    }

    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        btn1.onClick.RemoveAllListeners();
        btn2.onClick.RemoveAllListeners();
    }

    private void OnClickBtn(int id)
    {
        Image circle;
        int index = 0;
        Sequence sequence;
        switch (id)
        {
            // Any id other than 2, including 1, drives the first circle.
            default:
                circle = circle1;
                sequence = sequence1 = ResetSequence(sequence1);
                // For example, rotate 45 gives 8 positions, and index 7 wraps to 0. Rotate must
                // lie between 1 and 360, or 360 / rotate is zero and the modulo throws.
                index_1 = (index_1 + 1) % (360 / rotate);
                index = index_1;
                break;

            case 2:
                circle = circle2;
                sequence = sequence2 = ResetSequence(sequence2);
                index_2 = (index_2 + 1) % (360 / rotate);
                index = index_2;
                break;
        }

        // The check runs before the turn tween starts and uses the indices already updated above.
        CheckAnswer();

        // For example, rotate 45 and index 3 turn the circle to z 135 over 0.3 s, replacing any
        // unfinished turn of the same dial.
        sequence.Append(circle.transform.DORotate(Vector3.forward * index*rotate, 0.3f));
    }

    private void CheckAnswer()
    {
        if (index_1 == 0 && index_2 == 0)
        {
            // Disabling the Button components stops further clicks, and the images fade over 0.5
            // s.
            btn1.enabled = false;
            btn2.enabled = false;
            
            btn1.image.DOFade(0, 0.5f);
            btn2.image.DOFade(0, 0.5f);

            _element.enabled = true;
            _collider2D.enabled = true;
        }
    }

    private Sequence ResetSequence(Sequence sequence)
    {
        sequence?.Kill();
        sequence = DOTween.Sequence();
        return sequence;
    }

}

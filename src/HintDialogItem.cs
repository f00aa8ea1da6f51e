/*
 * Shows a picture with a caption that fades in and out. SetData fits the texture inside its frame.
 * Show and Hide each replace one shared DOTween sequence, so the latest call wins over a fade
 * still running.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HintDialogItem : MonoBehaviour
{
    [SerializeField] private RawImage painting;
    [SerializeField] private Text message;
    [SerializeField] private CanvasGroup canvas;

    private Sequence _sequence;
    private Vector2 paintSize;

    public void SetData(Texture tex, string text)
    {
        // This is read before SetNativeSize overwrites sizeDelta. On a repeat call it holds the
        // size the previous call left, not the prefab's.
        paintSize = painting.rectTransform.sizeDelta;
        float scale = 1;
        painting.texture = tex;
        painting.SetNativeSize();
        if (painting.rectTransform.sizeDelta.y > painting.rectTransform.sizeDelta.x)
        {
            scale = painting.rectTransform.sizeDelta.y / paintSize.y;
        }
        else
        {
            scale = painting.rectTransform.sizeDelta.x / paintSize.x;
        }

        // Divides by the native size over the frame along the longer side; a 400x200 texture in a
        // 200x200 frame gives 400/200 = 2, so it shows at 200x100.
        painting.rectTransform.sizeDelta /= scale;

        message.text = text;
    }

    public void Hide()
    {
        _sequence = ResetSequence(_sequence);
        _sequence.Append(canvas.DOFade(0, 0.4f));
        _sequence.OnComplete(() =>
        {
            gameObject.SetActive(false);
        });        
    }

    public void Show()
    {
        _sequence = ResetSequence(_sequence);
        // The object is activated before the fade starts, so the 0.4 s fade-in is visible.
        gameObject.SetActive(true);
        _sequence.Append(canvas.DOFade(1, 0.4f));
    }

    /// <summary>
    /// The old sequence is killed without completing, so a running Hide's OnComplete never fires
    /// and cannot deactivate the object after a later Show.
    /// </summary>
    private Sequence ResetSequence(Sequence sequence)
    {
        if (sequence != null)
        {
            sequence.Kill();
        }
        sequence = DOTween.Sequence();
        return sequence;
    }
}

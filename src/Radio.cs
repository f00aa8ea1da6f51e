/*
 * Radio tuner showing a frequency from 0 to 100 in 0.1 steps, changed by click buttons or by
 * holding PointClicked_037 buttons. After each change CheckAnswer compares the shown value with
 * answer: on a match with music on it loops a note sequence spelled by showAnswer, with music off
 * it shows showAnswer as text, and otherwise it mutes and clears the text.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Radio : MonoBehaviour
{
    [SerializeField]
    private Text frequencyRangText;

    [SerializeField]
    private Text answerText;
    [SerializeField]
    private Button leftButton;
    [SerializeField]
    private Button rightButton;
    [SerializeField]
    private Button musicButton;
    [SerializeField]
    private Sprite[] musicSprites;
    [SerializeField]
    public AudioSource audioSource;
    [SerializeField]
    private AudioClip[] audios;
    [SerializeField]
    private float answer;
    [SerializeField]
    private string showAnswer;

    private float frequencyRang;
    private bool isClick;
    private bool musicOpen;

    private Sequence tweener;
    private Sequence audioSeq;
    private void Start()
    {
        leftButton.onClick.AddListener(() =>
        {
            OnChangeClick(Type_37.Left);
        });
        rightButton.onClick.AddListener(() =>
        {
            OnChangeClick(Type_37.Right);
        });
        musicButton.onClick.AddListener(OnMusicClick);

        // Starts silent with music on, so the first match plays notes rather than showing text.
        audioSource.volume = 0;
        musicOpen = true;
    }

    private void OnDestroy()
    {
        leftButton.onClick.RemoveAllListeners();
        rightButton.onClick.RemoveAllListeners();
        musicButton.onClick.RemoveAllListeners();

        tweener?.Kill();
        audioSeq?.Kill();
    }

    public void ChangeFrequencyRang(Type_37 type, bool isDown)
    {
        // The previous hold loop is killed first so only one tuning loop runs; a release runs the
        // answer check once.
        isClick = isDown;
        tweener?.Kill();
        if (isClick)
        {
            tweener = DOTween.Sequence();
            tweener.AppendCallback(() =>
            {
                if (type == Type_37.Left)
                {
                    frequencyRang -= 0.1f;
                }
                else
                {
                    frequencyRang += 0.1f;
                }

                // Wraps at the ends: stepping past 100 gives 0, and below 0 gives 100.
                if (frequencyRang > 100)
                {
                    frequencyRang = 0;
                }
                else if (frequencyRang < 0)
                {
                    frequencyRang = 100;
                }
                // Shows the whole part and the first decimal digit, so 12.34 displays as 12.3.
                frequencyRangText.text = $"{System.Math.Floor(frequencyRang)}.{System.Math.Floor(frequencyRang * 10) % 10}";
            });
            tweener.AppendInterval(0.02f);
            // Repeats every 0.02 s until released, about 5 units per second.
            tweener.SetLoops(-1);
        }
        else
        {
            CheckAnswer();
        }
    }

    public void CheckAnswer()
    {
        // Truncates to one decimal like the display, so 12.38 is compared as 12.3 against answer.
        float check = (float)(System.Math.Floor(frequencyRang) + (System.Math.Floor(frequencyRang * 10) % 10 * 0.1f));
        if (Mathf.Approximately(answer, check) && !musicOpen) 
        {
            audioSource.volume = 0;
            answerText.text = showAnswer;
        }
        else if (Mathf.Approximately(answer, check) &&  musicOpen)
        {
            audioSource.volume = 0.8f;
            answerText.text = string.Empty;
            PlayMusic();
        }
        else
        {
            audioSource.volume = 0;
            answerText.text = string.Empty;
        }
    }

    private void OnChangeClick(Type_37 type)
    {
        if (type == Type_37.Left)
        {
            frequencyRang -= 0.1f;
        }
        else
        {
            frequencyRang += 0.1f;
        }

        if (frequencyRang > 100)
        {
            frequencyRang = 0;
        }
        else if (frequencyRang < 0)
        {
            frequencyRang = 100;
        }
        frequencyRangText.text = $"{System.Math.Floor(frequencyRang)}.{System.Math.Floor(frequencyRang * 10) % 10}";

        CheckAnswer();
    }

    private void OnMusicClick()
    {
        musicOpen = !musicOpen;
        // Sprite 0 shows while music is on, sprite 1 while it is off.
        musicButton.GetComponent<Image>().sprite = musicOpen ? musicSprites[0] : musicSprites[1];
        CheckAnswer();
    }

    private void PlayMusic()
    {
        // Killing first restarts from the first note on each matching check instead of layering
        // loops.
        audioSeq?.Kill();
        audioSeq = DOTween.Sequence();
        // Each character is a 1-based clip digit: "31" plays audios[2] then audios[0], 0.2 s
        // apart, then a 3 s pause before the loop repeats.
        for (int i = 0; i < showAnswer.Length; i++)
        {
            var index = int.Parse(showAnswer[i].ToString()) -1;
            audioSeq.AppendCallback(() =>
            {
                audioSource.PlayOneShot(audios[index]);
            });
            audioSeq.AppendInterval(0.2f);
        }
        audioSeq.AppendInterval(3);
        audioSeq.SetLoops(-1);
    }
}

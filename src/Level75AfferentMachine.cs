/*
 * When punched paper is combined with it, reads the paper's chosen hole positions and feeds the
 * paper in. It then flashes the light once per position using that position's sprite, and restores
 * the white sprite afterwards. When the animation completes, the positions joined as digits are
 * compared with answer, and a match wins the stage.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Level75AfferentMachine : Element
{
    [SerializeField] private Image paper;
    [SerializeField] private Image light;
    [SerializeField] private List<Sprite> sprites;
    [SerializeField] public string answer;
    [SerializeField] private Sprite lightWhite;

    private Sequence _sequence;
    
    public override void CombineElement(Element element)
    {
            base.CombineElement(element);
            var chooseIndex = element.GetComponent<Level75Paper>().chooseIndex;
            DoInputPaperAni(chooseIndex);
    }

    void DoInputPaperAni(List<int> chooseIndex)
    {
        // Kills any running feed so a new combine restarts with the paper at local zero.
        _sequence = ResetSequence(_sequence);
        paper.transform.localPosition = Vector3.zero;
        _sequence.Append(paper.transform.DOLocalMoveY(100, 0.5f));

        // Each entry takes 1 s of fade in and out after the 0.5 s feed, so five entries finish
        // after 5.5 s.
        for (int i = 0; i < chooseIndex.Count; i++)
        {
            int index = chooseIndex[i];
            _sequence.AppendCallback(() =>
            {
                light.sprite = sprites[index];
            });

            _sequence.Append(light.DOFade(1, 0.5f));
            _sequence.Append(light.DOFade(0, 0.5f));
        }

        _sequence.AppendCallback(() =>
        {
            light.sprite = lightWhite;
        });

        _sequence.OnComplete(() =>
        {
            CheckSucceed(chooseIndex);
        });
    }

    void CheckSucceed(List<int> chooseIndex)
    {
        var sb = new StringBuilder();
        foreach (var index in chooseIndex)
        {
            sb.Append(index);
        }

        // Positions {1,0,3,2,4} join to "10324", which is compared character by character with
        // answer.
        if (answer.SequenceEqual(sb.ToString()))
        {
            StageBase.Instance.Win();
        }
    }
    
    Sequence ResetSequence(Sequence sequence)
    {
        sequence?.Kill();
        sequence = DOTween.Sequence();
        return sequence;
    }
}

/*
 * Cycles one image through a list of Net entries on each button click; GetNet returns the current
 * entry, whose three integers come with the sprite shown.
 */
using System;
using System.Collections.Generic;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;


public class MiniGame42_2Item:MonoBehaviour
{
    [SerializeField] private Button btn;
    [SerializeField] private Image show;
    [SerializeField] private List<Net> nets;

    [Serializable]
    public class Net
    {
        public int line_0;
        public int line_1;
        public int line_2;
        public Sprite sprite;
    }

    private int currentIndex = 0;
    void Start()
    {
        btn.onClick.AddListener(OnClickBtn);
    }

    void OnClickBtn()
    {
        currentIndex++;
        // With three nets, 2 + 1 wraps to 0; an empty list makes this modulo throw.
        currentIndex %= nets.Count;
        show.sprite = nets[currentIndex].sprite;
    }

    public Net GetNet()
    {
        return nets[currentIndex];
    }
}

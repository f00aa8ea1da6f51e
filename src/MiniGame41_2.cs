/*
 * Runs a three-round matching puzzle: each round shows two hint sprites, the player cycles three
 * images with their buttons, and Confirm checks them against that round's answers. A correct
 * confirm advances currentStep and shows the next hints, and the third one wins and closes; a
 * wrong confirm changes nothing.
 */
using System;
using System.Collections.Generic;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame41_2 : MiniGame
{
    [SerializeField] private Button confirm;
    [SerializeField] private Button btn_0, btn_1, btn_2;
    [SerializeField] private Image image_0, image_1, image_2;
    [SerializeField] private List<Sprite> btn0Sprites,btn1Sprites,btn2Sprites;
    [SerializeField] private Image tips_1,tips_2;
    /// <summary>
    /// Indexed by currentStep 0..2, so at least three paintings are needed, each with at least
    /// three answers.
    /// </summary>
    [SerializeField] private List<Painting> paintings; 
    
    [Serializable]
    public class Painting
    {
        public Sprite tips1,tips2;
        public List<Sprite> answers;
    }
    
    private int currentStep=0;
    
    public override void Init()
    {
        base.Init();
        ShowTips();
    }

    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        confirm.onClick.AddListener(OnClickConfirmBtn);
        btn_0.onClick.AddListener(() => { OnClickBtn(0); });
        btn_1.onClick.AddListener(() => { OnClickBtn(1); });
        btn_2.onClick.AddListener(() => { OnClickBtn(2); });
    }
    
    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        confirm.onClick.RemoveAllListeners();
        btn_0.onClick.RemoveAllListeners();
        btn_1.onClick.RemoveAllListeners();
        btn_2.onClick.RemoveAllListeners();
    }

    private void OnClickBtn(int index)
    {
        Image image;
        List<Sprite> sprites;
        switch (index)
        {
            case 0:
                image = image_0;
                sprites = btn0Sprites;
                break;
            case 1:
                image = image_1;
                sprites = btn1Sprites;
                break;
            case 2:
                image = image_2;
                sprites = btn2Sprites;
                break;
            default:
                image = image_0;
                sprites = btn0Sprites;
                break;
        }
        // IndexOf gives -1 when the shown sprite is not in the list, so the cycle starts at
        // element 0; with four sprites, index 3 becomes 4 % 4 = 0 and wraps.
        int currentIndex = sprites.IndexOf(image.sprite)+1;
        image.sprite = sprites[currentIndex%sprites.Count];
    }

    private void ShowTips()
    {
        tips_1.sprite = paintings[currentStep].tips1;
        tips_2.sprite = paintings[currentStep].tips2;
    }

    private void OnClickConfirmBtn()
    {
        if (!Succeed())
        {
            return;
        }
        currentStep++;
        // Steps 0, 1 and 2 each show hints; reaching 3 ends the game.
        if (currentStep<3)
        {
            ShowTips();
        }
        else
        {
            Win();
            Close();
        }
    }

    private bool Succeed()
    {
        // Compared by sprite reference, so each image must show the exact asset listed in answers.
        bool a0 = image_0.sprite == paintings[currentStep].answers[0];
        bool a1 = image_1.sprite == paintings[currentStep].answers[1];
        bool a2 = image_2.sprite == paintings[currentStep].answers[2];
        return a0 && a1 && a2;
    }
}

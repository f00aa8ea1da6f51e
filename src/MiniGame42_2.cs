/*
 * Runs a four-image puzzle in which each button cycles its image through its own sprite list.
 * After every click all four images are compared by reference with answerSprites. When all of them
 * match, the game wins and closes; there is no confirm step.
 */
using System.Collections.Generic;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;


public class MiniGame42_2 : MiniGame
{
    [SerializeField] private Button btn_0, btn_1, btn_2, btn_3;
    [SerializeField] private Image image_0, image_1, image_2, image_3;
    [SerializeField] private List<Sprite> btn0Sprites,btn1Sprites,btn2Sprites,btn3Sprites;
    /// <summary>
    /// Holds the target sprite for image_0..image_3 in that order, so it needs at least four
    /// entries.
    /// </summary>
    [SerializeField] private List<Sprite> answerSprites;

    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        btn_0.onClick.AddListener(() => { OnClickBtn(0); });
        btn_1.onClick.AddListener(() => { OnClickBtn(1); });
        btn_2.onClick.AddListener(() => { OnClickBtn(2); });
        btn_3.onClick.AddListener(() => { OnClickBtn(3); });
    }
    
    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        btn_0.onClick.RemoveAllListeners();
        btn_1.onClick.RemoveAllListeners();
        btn_2.onClick.RemoveAllListeners();
        btn_3.onClick.RemoveAllListeners();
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
            case 3:
                image = image_3;
                sprites = btn3Sprites;
                break;
            // The four listeners pass only 0..3; any other index falls back to button 0.
            default:
                image = image_0;
                sprites = btn0Sprites;
                break;
        }
        // An image showing a sprite that is not in its list starts at element 0; the last element
        // wraps to 0 through the modulo.
        int currentIndex = sprites.IndexOf(image.sprite)+1;
        image.sprite = sprites[currentIndex%sprites.Count];
        // Runs on every click, so the game ends as soon as the last image lands on its answer.
        CheckSucceed();
    }

    private void CheckSucceed()
    {
        bool a0 = image_0.sprite == answerSprites[0];
        bool a1 = image_1.sprite == answerSprites[1];
        bool a2 = image_2.sprite == answerSprites[2];
        bool a3 = image_3.sprite == answerSprites[3];
        if (a0 && a1 && a2 && a3)
        {
            Succeed();
        }
    }

    private void Succeed()
    {
        Win();
        Close();
    }
}

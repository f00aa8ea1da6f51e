/*
 * Registers with a password mini game; when that password is solved, adds one to the view's count
 * and shows the highlight.
 */
using UnityEngine;
using UnityEngine.UI;


public class Level_72Pic:MonoBehaviour
{
    [SerializeField] private MiniGamePassword _passWordInput;
    [SerializeField] private Image highlight;
    [SerializeField] private Level72_View view;

    private void Start()
    {
        // AddCallBack replaces any earlier callback, so each password game keeps only one
        // listener.
        _passWordInput.AddCallBack(OnPasswordSolved);
            
    }

    private void OnPasswordSolved()
    {    
        view.AddHigh();
        highlight.gameObject.SetActive(true);

    }
  
}

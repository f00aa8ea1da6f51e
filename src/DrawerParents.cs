/*
 * Drawer puzzle: each click toggles a drawer's open image, then checks whether exactly the drawers
 * listed in answers are open. The stage is won when that holds and ElementAction_076 reports the
 * mask taken. drawerStates and currentStates hold the same flags; CheckAnswer uses drawerStates as
 * scratch space and copies currentStates back before every return.
 */
using System.Collections.Generic;
using System.Linq;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class DrawerParents : MonoBehaviour
{
    [SerializeField] private ElementAction_076 elementAction;
    [SerializeField] private Button[] drawers;
    [SerializeField] private Image[] drawerOpens;
    [SerializeField] private int[] answers;
	
    private List<bool> drawerStates = new List<bool>();
    
    private bool[] currentStates;
    
    void Start()
    {
        currentStates = new bool[drawers.Length];
        for (int i = 0; i < drawers.Length; i++)
        {
            var index = i;
            drawerStates.Add(false);
            currentStates[i] = false;
            drawerOpens[i].gameObject.SetActive(false);
            drawers[i].onClick.AddListener(() =>
            {
                OnDrawerClick(index);
            });
        }//把抽屉的停靠状态先存档，如果该组抽屉不正确，则使用存档恢复抽屉状态
        
    }

    void OnDestroy()
    {
        for (int i = 0; i < drawers.Length; i++)
        {
            drawers[i].onClick.RemoveAllListeners();
        }
    }

    void OnDrawerClick(int index)
    {
        drawerStates[index] = !drawerStates[index];
        currentStates[index] = !currentStates[index];
        drawerOpens[index].gameObject.SetActive(drawerStates[index]);
        if (CheckAnswer()&&elementAction.GetTakeMask())
        {
            StageBase.Instance.Win();
        }
    }

    public bool CheckAnswer()
    {
        for (int i = 0; i < answers.Length; i++)
        {
            // Walks answers from the end and removes each listed drawer, so answers must be
            // ascending for the lower indices to stay valid. Example: states T,F,T,F with answers
            // {0,2}: removing slot 2 leaves T,F,F, removing slot 0 leaves F,F, no true remains, so
            // the result is true.
            if (!drawerStates[answers[answers.Length - i - 1]])
            {
	            drawerStates = currentStates.ToList();
                return false;
            }

            drawerStates.RemoveAt(answers[answers.Length - i - 1]);
        }

        // Any drawer still open that is not listed in answers fails the check.
        if (!drawerStates.Contains(true))
        {
	        drawerStates = currentStates.ToList();
	        return true;
        }
        else
        {
	        drawerStates = currentStates.ToList();
	        return false;
        }
    }
}

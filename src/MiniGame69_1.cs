/*
 * Lets the player view the paper loaded in the time machine under three timelines. On opening, the
 * panel reads the machine's current paper id and shows the middle timeline. The past, now and
 * future buttons then redraw the text for that paper under timeline 1, 2 or 3. No text is shown
 * while the machine holds no inserted paper.
 */
using UnityEngine;
using Escape.Core;
using UnityEngine.UI;

public class MiniGame69_1 : MiniGame
{
    [SerializeField] private Level69_TimeMachine machine;
    [SerializeField] private Text message;
    [SerializeField] private Button pastButton;
    [SerializeField] private Button nowButton;
    [SerializeField] private Button futureButton;

    private int paperType;

    public override void Open()
    {
        base.Open();
        UpdateShow();
    }
    
    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        pastButton.onClick.AddListener(OnClickPastBtn);
        nowButton.onClick.AddListener(OnClickNowBtn);
        futureButton.onClick.AddListener(OnClickFutureBtn);
    }
    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        pastButton.onClick.RemoveAllListeners();
        nowButton.onClick.RemoveAllListeners();
        futureButton.onClick.RemoveAllListeners();
    }

    void UpdateShow()
    {
        // A paper must be both chosen and slid in (containsPaper). Otherwise paperType becomes 0,
        // which matches no branch below, so the timeline buttons leave the text empty.
        if(!machine.containsPaper || machine.currentPaper == null)
        {
            paperType = 0;
            message.text = null;
            return;
        }
        // The paper id (1, 2 or 3) is kept so that the timeline buttons can reuse it.
        paperType = machine.currentPaper.id;
        UpdateShow(paperType,2);
    }
    
    void OnClickPastBtn()
    {
        UpdateShow(paperType,1);
    }

    void OnClickNowBtn()
    {
        UpdateShow(paperType,2);
    }

    void OnClickFutureBtn()
    {
        UpdateShow(paperType,3);
    }
    
    void UpdateShow(int paperType,int timeline)
    {
        string title;
        // The id and timeline pair selects one of nine cases. Example: paper 2 in the past shows
        // the success note, while paper 2 in the now or future timeline shows the "all wrong"
        // note. Papers 1 and 3 show nothing in some timelines.
        if (paperType == 1 && timeline == 1)
        {
            //2006.3.18
            message.text = "";
        }
        else if (paperType == 1 && timeline == 2)
        {
            //2006.3.18
            title = "2006.3.18\n \n";
            message.text = title + "Time travel is already possible.";
        }
        else if (paperType == 1 && timeline == 3)
        {
            //2006.3.18
            
            title = "2006.3.18\n \n";
            message.text = title + "Time travel is already possible.";
        }
        else if (paperType == 2 && timeline == 1)
        {
            //____.2.29
            title = "____.2.29\n \n";
            message.text = title + "Today is a special day. We succeeded! We've traveled through time!";
        }
        else if (paperType == 2 && timeline == 2)
        {
            //____.2.29
            title = "____.2.29\n \n";
            message.text = title + "We are all wrong! ! !";
        }
        else if (paperType == 2 && timeline == 3)
        {
            //____.2.29
            title = "____.2.29\n \n";
            message.text = title + "We are all wrong! ! !";
        }
        else if (paperType == 3 && timeline == 1)
        {
            //2011.6.30
            message.text = "";
        }
        else if (paperType == 3 && timeline == 2)
        {
            //2011.6.30
            message.text = "";
        }
        else if (paperType == 3 && timeline == 3)
        {
            //2011.6.30
            title = "2011.6.24\n \n";
            message.text = title + "I must go back to the past, destroy the time machine, tragedy can not be repeated！";
        }
    }
}

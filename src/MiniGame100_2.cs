/*
 * Checks the three wood lines after each click; when all of them sit at their answers, it disables
 * the open button, shows the monster and schedules Close one second later.
 */
using UnityEngine;

public class MiniGame100_2 : MiniGame
{
    [SerializeField] private Level100_WoodLine line1 = null;
    [SerializeField] private Level100_WoodLine line2 = null;
    [SerializeField] private Level100_WoodLine line3 = null;
    [SerializeField] private GameObject monster = null;

    public void CheckAnswer()
    {
        if (line1.CheckAnswer() && line2.CheckAnswer() && line3.CheckAnswer())
        {
            // 关闭按钮
            openBtn.enabled = false;
            // 显示
            monster.gameObject.SetActive(true);
            // 1秒之后关闭
            Timer.Schedule(1, Close, this);
        }
    }
}

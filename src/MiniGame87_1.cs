/*
 * A four-ring rotation puzzle. initIds gives each ring its starting quarter-turn, and each ring
 * button turns a fixed group of rings one step. After every click all four rings animate together
 * to 90 degrees per step, and the game closes once all rings reach their solved values.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class MiniGame87_1 : MiniGame
{
    [SerializeField] private Button circle_1;
    [SerializeField] private Button circle_2;
    [SerializeField] private Button circle_3;
    [SerializeField] private Button circle_4;
    [SerializeField] private int initIds;
    [SerializeField] private Transform rect;
    private int id_1;
    private int id_2;
    private int id_3;
    private int id_4;
    private Sequence _sequence;

    public override void Init()
    {
        base.Init();
        // initIds is read as four decimal digits. For example, 1302 gives id_1=1, id_2=3, id_3=0
        // and id_4=2.
        this.id_1 = this.initIds / 1000;
        this.id_2 = this.initIds % 1000 / 100;
        this.id_3 = this.initIds % 100 / 10;
        this.id_4 = this.initIds % 10;
        this.circle_1.transform.rotation = Quaternion.Euler(Vector3.forward * 90f * this.id_1);
        this.circle_2.transform.rotation = Quaternion.Euler(Vector3.forward * 90f * this.id_2);
        this.circle_3.transform.rotation = Quaternion.Euler(Vector3.forward * 90f * this.id_3);
        this.circle_4.transform.rotation = Quaternion.Euler(Vector3.forward * 90f * this.id_4);
    }

    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        this.circle_1.onClick.AddListener(() =>
        {
            this.OnClickCircle(1);
        });
        this.circle_2.onClick.AddListener(() =>
        {
            this.OnClickCircle(2);
        });
        this.circle_3.onClick.AddListener(() =>
        {
            this.OnClickCircle(3);
        });
        this.circle_4.onClick.AddListener(() =>
        {
            this.OnClickCircle(4);
        });
    }

    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        this.circle_1.onClick.RemoveAllListeners();
        this.circle_2.onClick.RemoveAllListeners();
        this.circle_3.onClick.RemoveAllListeners();
        this.circle_4.onClick.RemoveAllListeners();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        this._sequence?.Kill();
    }

    private void OnClickCircle(int circle)
    {
        // Ring 3 turns on every button. Button 1 moves rings 1-3, button 2 moves rings 2-4, button
        // 3 moves rings 1 and 3, and button 4 moves rings 1, 3 and 4.
        switch(circle)
        {
            case 1:
                this.DoCircle1();
                this.DoCircle2();
                this.DoCircle3();
                break;
            case 2:
                this.DoCircle2();
                this.DoCircle3();
                this.DoCircle4();
                break;
            case 3:
                this.DoCircle1();
                this.DoCircle3();
                break;
            case 4:
                this.DoCircle1();
                this.DoCircle3();
                this.DoCircle4();
                break;
        }
        this.DoRotateSequence();
    }

    private void DoCircle1()
    {
        // Rings 1 and 2 count up and stay in 0..3, so 3 goes to 0.
        this.id_1 = (this.id_1 + 1) % 4;
    }

    private void DoCircle2()
    {
        this.id_2 = (this.id_2 + 1) % 4;
    }

    private void DoCircle3()
    {
        // Rings 3 and 4 count down, and C# % keeps the dividend's sign. From 2 the values run 1,
        // 0, -1, -2, -3, and then -4 % 4 gives 0.
        this.id_3 = (this.id_3 - 1) % 4;
    }

    private void DoCircle4()
    {
        this.id_4 = (this.id_4 - 1) % 4;
    }

    private void DoRotateSequence()
    {
        this._sequence = this.ResetSequence(this._sequence);
        this._sequence.Append(this.circle_1.transform.DORotate(Vector3.forward * 90f * this.id_1, 0.3f));
        this._sequence.Join(this.circle_2.transform.DORotate(Vector3.forward * 90f * this.id_2, 0.3f));
        this._sequence.Join(this.circle_3.transform.DORotate(Vector3.forward * 90f * this.id_3, 0.3f));
        this._sequence.Join(this.circle_4.transform.DORotate(Vector3.forward * 90f * this.id_4, 0.3f));
        // The check runs as the 0.3 s tween starts, and Close waits 0.5 s, so the rings finish
        // turning first.
        this.CheckSucceed();
    }

    private void CheckSucceed()
    {
        if(this.id_1 == 0 && this.id_2 == 0 && this.id_3 == 0)
        {
            // Rings 1-3 must be exactly 0. Ring 4 passes at 0 or -2 but not at 2.
            if(this.id_4 == 0 || this.id_4 == -2)
            {
                this.openBtn.interactable = false;
                this.rect.DOLocalMoveY(-300f, 0.3f);
                Timer.Schedule(0.5f, this.Close, this);
            }
        }
    }
}

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inspector-assigned parts of one heart-fly effect: the icon, its rect, explosion and trail
/// particles.
/// </summary>
public class StrengthAnimItem : MonoBehaviour
{
    /// <summary>
    /// 体力的icon
    /// </summary>
    public Image strengthIcon;

    /// <summary>
    /// 体力icon的矩形
    /// </summary>
    public RectTransform strengthIconRect;

    /// <summary>
    /// 爆炸粒子
    /// </summary>
    public ParticleSystem particleExplode;

    /// <summary>
    /// 粒子元素1
    /// </summary>
    public ParticleSystem ParticleTrails;
}

/*
 * Every frame this stretches, centers and rotates a UI line image so it joins the anchored
 * positions of two points; GetL returns those same two positions as a segment.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniGame29_line : MonoBehaviour
{
	private void Update()
	{
		this.DrawLine();
	}
	public MiniGame29_3.L GetL()
	{
		return new MiniGame29_3.L
		{
			A = point1.rect.anchoredPosition,
			B = point2.rect.anchoredPosition,
		};

	}
	private void DrawLine()
	{
		if (point1 == null || point2 == null)
		{
			return;
		}

		//计算线段距离
		float dis = Vector3.Distance(point1.rect.anchoredPosition, point2.rect.anchoredPosition);
		//拉伸线条，始终使得始末两端都在点击的物体正中心
		line.rectTransform.sizeDelta = new Vector2(10, dis);

		//取点击的两个物体中心点作为线条中心
		line.rectTransform.anchoredPosition = (point1.rect.anchoredPosition + point2.rect.anchoredPosition) / 2;

		//线条由竖直方向变为指向点击的物体中心位置，用反正切获得夹角弧度值，再转化为角度
		Vector2 sub = (point1.rect.anchoredPosition - point2.rect.anchoredPosition);
		float angle = Mathf.Atan2(sub.y, sub.x) * Mathf.Rad2Deg;
		//轴旋转欧拉角 根据Z轴，将线条倾斜夹角度
		transform.rotation = Quaternion.AngleAxis((angle + 90f), Vector3.forward);
	}

	[SerializeField]
	public MiniGame29_point point1;
	[SerializeField]
	public MiniGame29_point point2;
	[SerializeField]
	private Image line;

}

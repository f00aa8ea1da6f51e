using UnityEngine;

namespace Escape.Core
{
    /// <summary>
    /// Pinch zoom and one-finger pan of the game view inside its container; idle while an element
    /// is dragged (isDrag) or gestures are off (IsActive).
    /// </summary>
    public class ScaleAndTranslate : MonoBehaviour
    {
        public static bool isDrag;
        public bool IsActive { get; set; } = true;
        [SerializeField]
        private float maxScale = 2f;
        private RectTransform target;
        private Vector2 containerSize;
        private float minScale;

        public void Init(RectTransform target, Vector2 containerSize)
        {
            this.target = target;
            this.containerSize = containerSize;
            minScale = target.localScale.x;
        }

        private void Update()
        {
            if (!IsActive || isDrag || target == null)
            {
                return;
            }
            if (Input.touchCount == 1)
            {
                var touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Moved)
                {
                    Translate(touch.deltaPosition);
                }
            }
            else if (Input.touchCount == 2)
            {
                var t0 = Input.GetTouch(0);
                var t1 = Input.GetTouch(1);
                float lastDis = Vector2.Distance(t0.position - t0.deltaPosition, t1.position - t1.deltaPosition);
                if (lastDis <= 0)
                {
                    return;
                }
                float scale = target.localScale.x * Vector2.Distance(t0.position, t1.position) / lastDis;
                target.localScale = Vector3.one * Mathf.Clamp(scale, minScale, maxScale);
                Translate(Vector2.zero);
            }
        }

        /// <summary>
        /// Moves the view, clamped so it always covers the container.
        /// </summary>
        private void Translate(Vector2 delta)
        {
            var pos = target.anchoredPosition + delta;
            var size = target.rect.size * target.localScale.x;
            float maxX = Mathf.Max(0, (size.x - containerSize.x) / 2);
            float maxY = Mathf.Max(0, (size.y - containerSize.y) / 2);
            target.anchoredPosition = new Vector2(Mathf.Clamp(pos.x, -maxX, maxX), Mathf.Clamp(pos.y, -maxY, maxY));
        }
    }
}

using UnityEngine;

namespace Escape.Core
{
    /// <summary>
    /// One-finger pan of the (scaled) game view inside its container; idle while an element is
    /// dragged (isDrag) or gestures are off (IsActive).
    /// </summary>
    public class ScaleAndTranslate : MonoBehaviour
    {
        public static bool isDrag;
        public bool IsActive { get; set; } = true;
        private RectTransform target;
        private Vector2 containerSize;

        public void Init(RectTransform target, Vector2 containerSize)
        {
            this.target = target;
            this.containerSize = containerSize;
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

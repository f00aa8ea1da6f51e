/*
 * A cell of the stage 11 sliding puzzle that holds the image now assigned to it and that image's
 * EGuideState. Stage011 rewrites these fields on each shift and calls Move to tween the image onto
 * the cell.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace level_11
{
    public class Grid : MonoBehaviour
    {
        private RectTransform selfTrans;
        public Image target;
        public EGuideState EGuideState;
        /// <summary>
        /// Scratch slots that Stage011 uses to park this cell's content during a rotation; they are
        /// empty between shifts.
        /// </summary>
        public Image substitute;
        public EGuideState substituteState = EGuideState.Null;
        private Sequence _sequence;

        private const float MoveDelay = 0.5f;

        private void Awake()
        {
            selfTrans = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Skips when there is no image or it is already within 1 unit. Otherwise it kills any
        /// running tween and moves the image over width / distance × 0.5 s, so width 100 at
        /// distance 200 takes 0.25 s.
        /// </summary>
        public void Move()
        {
            if(target == null)
                return;
            var targetSize = target.rectTransform.sizeDelta.x;
            var distance = Vector3.Distance(selfTrans.anchoredPosition, target.rectTransform.anchoredPosition);
            if(distance < 1)
                return;
            _sequence?.Kill();
            _sequence = DOTween.Sequence();
            _sequence.Append(target.transform.DOMove(selfTrans.position, targetSize / distance * MoveDelay));
        }
        public void Move(Vector3 dir)
        {
            if(target == null)
                return;
            var targetSize = target.rectTransform.sizeDelta.x;
            var distance = Vector3.Distance(selfTrans.anchoredPosition, target.rectTransform.anchoredPosition);
            if(distance < 1)
                return;
            _sequence?.Kill();
            _sequence = DOTween.Sequence();
            _sequence.Append(target.transform.DOMove(selfTrans.position, targetSize / distance * MoveDelay));
        }
    }
}

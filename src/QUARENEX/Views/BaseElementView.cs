/*
 * A scroll-list element that activates its first child only while near the visible area. It checks
 * every tenth of a real second from enable until disable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class BaseElementView : BaseUIView
    {
        private ScrollRect _scrollRect;
        private RectTransform _selfRectTransform;
        private RectTransform _scrollRectTransform;
        private GameObject _firstChild;

        private bool _shouldShow;

        public void UpdateScrollRect()
        {
            // The lookup runs only while no ScrollRect is cached, trying the grandparent and then
            // the great-grandparent. If neither has one, the culling loop stays idle.
            if (_scrollRect == null)
            {
                _selfRectTransform = GetComponent<RectTransform>();
                _scrollRect = gameObject.transform.parent.parent.GetComponent<ScrollRect>();
                if (_scrollRect == null)
                {
                    _scrollRect = gameObject.transform.parent.parent.parent.GetComponent<ScrollRect>();
                }
                if (_scrollRect != null)
                {
                    _scrollRectTransform = _scrollRect.GetComponent<RectTransform>();
                    // The element must have at least one child, and that first child is the part
                    // shown or hidden.
                    _firstChild = transform.GetChild(0).gameObject;
                }
            }
        }

        public void OnEnable()
        {
            StartCoroutine(UpdateShowElement());
        }

        public void OnDisable()
        {
            StopAllCoroutines();
        }

        private IEnumerator UpdateShowElement()
        {
            while (true)
            {
                if (_scrollRect != null && _firstChild != null)
                {
                    // Compares the element's vertical offset in the scroll view's local space with
                    // the view's height. With a height of 800, an offset of -900 hides the child
                    // and -500 shows it.
                    _shouldShow = Mathf.Abs(_scrollRect.transform.InverseTransformPoint(_selfRectTransform.position).y) < _scrollRectTransform.rect.height;

                    if (_shouldShow != _firstChild.activeSelf)
                    {
                        _firstChild.SetActive(_shouldShow);
                    }
                }
                
                // A realtime wait, so the check keeps running when Time.timeScale is 0.
                yield return new WaitForSecondsRealtime(0.1f);
            }
        }

        public override void ClearDisposables()
        {
            // Unlike the base version, this also clears the object's update jobs.
            UpdateManager.ClearUpdateJob(this.gameObject);
            foreach (var disposable in _disposables)
            {
                disposable.Dispose();
            }
            _disposables.Clear();
        }
    }
}

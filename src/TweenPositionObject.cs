/*
 * Moves a UI element back and forth between its starting anchored position and that position plus
 * OffsetPosition, looping endlessly on unscaled time while the object is enabled. Disabling kills
 * the loop, and enabling again restarts it from the position recorded in Awake.
 */
using UnityEngine;
using DG.Tweening;

public class TweenPositionObject : MonoBehaviour
{
    public float ShakePeriod = 0.2f;
    public Vector2 OffsetPosition = new Vector2(2, -2);

    private Sequence _sequence;
    private RectTransform _rect;
    private Vector2 _originalPosition;

    public void Awake()
    {
        _rect = gameObject.GetComponent<RectTransform>();
        // Recorded once, so every restart in OnEnable returns to this same base position.
        _originalPosition = _rect.anchoredPosition;
    }

    public void OnEnable()
    {
        if (_sequence == null)
        {
            // Kill leaves the element wherever the interrupted tween stopped, so it is snapped
            // back before a new loop is built.
            _rect.anchoredPosition = _originalPosition;

            _sequence = DOTween.Sequence();

            _sequence.Append(
                _rect
                .DOAnchorPos(new Vector2(_originalPosition.x + OffsetPosition.x, _originalPosition.y + OffsetPosition.y), ShakePeriod)
                .SetEase(Ease.Linear));

            _sequence.Append(
                _rect
                .DOAnchorPos(new Vector2(_originalPosition.x, _originalPosition.y), ShakePeriod)
                .SetEase(Ease.Linear));

            _sequence.SetLoops(-1).SetUpdate(true);

            _sequence.Play();
        }
    }

    public void OnDisable()
    {
        if (_sequence != null)
        {
            _sequence.Kill();
            _sequence = null;
        }
    }
}

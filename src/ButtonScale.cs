/*
 * Shrinks a target transform while a button is pressed and restores it on release or when the
 * pointer leaves, using DOTween. The rest scale is captured once in Awake, and every tween runs
 * independent of timeScale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public GameObject TargetGameObject;
    public float TargetScale = 0.95f;
    public float TweenPeriod = 0.15f;

    private Vector3 _currentScale;
    private Button _button;

    public void Awake()
    {
        if (TargetGameObject == null)
        {
            TargetGameObject = gameObject;
        }

        // All presses scale relative to this scale, so later external changes to localScale are
        // overwritten on the next press.
        _currentScale = TargetGameObject.transform.localScale;
        _button = GetComponent<Button>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Without an enabled Button on this object, presses do nothing.
        if (_button != null && _button.enabled)
        {
            TargetGameObject.transform.DOScale(TargetScale * _currentScale, TweenPeriod).SetUpdate(true);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_button != null && _button.enabled)
        {
            TargetGameObject.transform.DOScale(_currentScale, TweenPeriod).SetUpdate(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Restores scale with no button check, so a press dragged off the target still springs
        // back.
        TargetGameObject.transform.DOScale(_currentScale, TweenPeriod).SetUpdate(true);
    }
}

/*
 * ScrollRect that shows its scrollbars only during a drag. It keeps the scrollbars assigned in the
 * inspector in private fields, then clears or restores the public properties and toggles the
 * scrollbar objects around each drag. In play mode, disable and destroy put the real references
 * back before the base cleanup runs.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToggleScrollRect : ScrollRect 
{
    /// <summary>
    /// Hold the assigned scrollbars, since the public properties are set to null while hidden.
    /// </summary>
    Scrollbar _actualHorizontalScrollbar;
    Scrollbar _actualVerticalScrollbar;

    protected override void Awake()
    {
        if (horizontalScrollbar != null)
        {
            _actualHorizontalScrollbar = horizontalScrollbar;
        }

        if (verticalScrollbar != null)
        {
            _actualVerticalScrollbar = verticalScrollbar;
        }

        ToggleScrollbar(false);
        
    }

    /// <summary>
    /// Outside play mode this does nothing, so the serialized references stay as set.
    /// </summary>
    void ToggleScrollbar(bool active)
    {
        if (UnityEngine.Application.isPlaying)
        {
            if (active)
            {
                horizontalScrollbar = _actualHorizontalScrollbar;
                verticalScrollbar = _actualVerticalScrollbar;
            }
            else
            {
                horizontalScrollbar = null;
                verticalScrollbar = null;
            }

            // Hides or shows the scrollbar objects too, not just detaching them from the scroll
            // rect.
            if (_actualHorizontalScrollbar != null)
            {
                _actualHorizontalScrollbar.gameObject.SetActive(active);
            }

            if (_actualVerticalScrollbar != null)
            {
                _actualVerticalScrollbar.gameObject.SetActive(active);
            }
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // Scrollbars are reattached before the base drag starts, so they follow this drag.
        ToggleScrollbar(true);
        base.OnBeginDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        // Detached before the base ends the drag, so inertia after release does not reattach them.
        ToggleScrollbar(false);
        base.OnEndDrag(eventData);
    }

    protected override void OnEnable()
    {
        // Hidden before base OnEnable, so the base enables with no scrollbars attached.
        ToggleScrollbar(false);
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        if (UnityEngine.Application.isPlaying)
        {
            // Reattach so base OnDisable runs its cleanup with the real scrollbars assigned.
            horizontalScrollbar = _actualHorizontalScrollbar;
            verticalScrollbar = _actualVerticalScrollbar;
        }

        base.OnDisable();
    }

    protected override void OnDestroy()
    {
        if (UnityEngine.Application.isPlaying)
        {
            // Same restore as OnDisable, done before base OnDestroy.
            horizontalScrollbar = _actualHorizontalScrollbar;
            verticalScrollbar = _actualVerticalScrollbar;
        }

        base.OnDestroy();
    }

}

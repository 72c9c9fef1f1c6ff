/*
 * Scrolls a tiled background image diagonally by moving its anchored position a fixed amount every
 * physics step. Each axis wraps to zero after travelling one sprite width or height, and the rect
 * is sized eight sprites each way so the offset stays covered.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatedBackground : MonoBehaviour
{
    private Image _image;
    private RectTransform _rectTransform;
    private float _currentX;
    private float _currentY;
    private float _speedX = 0.6f;
    private float _speedY = -0.3f;
    private float _resetDistanceX = 10000;
    private float _resetDistanceY = 10000;

    public void Awake()
    {
        _image = GetComponent<Image>();
        _rectTransform = GetComponent<RectTransform>();

        // Wrapping after exactly one sprite size makes the jump back to zero land on an identical
        // tile.
        _resetDistanceX = _image.sprite.rect.width;
        _resetDistanceY = _image.sprite.rect.height;

        _rectTransform.SetSize(new Vector2(_image.sprite.rect.width*8f, _image.sprite.rect.height * 8f));
    }

    public void FixedUpdate()
    {
        // Movement is per fixed step, not per second; with a 256-pixel-wide sprite, X reaches
        // 256.2 on step 427 and resets.
        _currentX += _speedX;
        if (_speedX > 0 && _currentX >= _resetDistanceX)
            _currentX = 0;
        if (_speedX < 0 && _currentX <= -_resetDistanceX)
            _currentX = 0;

        // Y moves negative, so only the lower-bound check applies with the default speed.
        _currentY += _speedY;
        if (_speedY > 0 && _currentY >= _resetDistanceY)
            _currentY = 0;
        if (_speedY < 0 && _currentY <= -_resetDistanceY)
            _currentY = 0;

        _rectTransform.anchoredPosition = new Vector2(_currentX, _currentY);
    }
}

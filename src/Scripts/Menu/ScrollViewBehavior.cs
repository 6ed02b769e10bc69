/*
 * A horizontal carousel. One touch at a time drags the content, and on release a swipe longer than
 * dragThreshold moves the selection by one item; the arrow keys do the same when
 * inputControlEnabled is set. Whenever no touch is held, ScrollUpdate eases the content toward the
 * selected item's slot using unscaled time, so the easing ignores Time.timeScale.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollViewBehavior : TouchArea {
    /// <summary>
    /// Marks that no touch is being tracked.
    /// </summary>
    const int NoTouch = int.MinValue;

    public RectTransform content;
    public float itemSpacing = 300f;
    public float dragThreshold = 50f;
    public float snapSpeed = 10f;

    public bool inputControlEnabled;

    protected List<GameObject> _items = new List<GameObject>();
    protected int _selectedIndex;

    int _touchId = NoTouch;
    float _touchStartX;
    float _contentStartX;

    public int ItemCount {
        get { return _items.Count; }
    }

    public GameObject ObjectAtIndex(int index) {
        return _items[index];
    }

    public virtual void GoToItem(int index) {
        // Clamping keeps keys and swipes past either end on the first or last item.
        _selectedIndex = Mathf.Clamp(index, 0, _items.Count - 1);
    }

    public override void ScrollUpdate() {
        if (inputControlEnabled) {
            if (Input.GetKeyDown(KeyCode.RightArrow))
                GoToItem(_selectedIndex + 1);
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
                GoToItem(_selectedIndex - 1);
        }

        if (_touchId == NoTouch) {
            Vector2 position = content.anchoredPosition;
            // The target x is -index * itemSpacing, so item 2 with a spacing of 300 gives -600.
            // With snapSpeed 10 and a 0.016 s frame, the factor is 0.16, so 16% of the remaining
            // gap closes per frame. The factor is clamped to 1, so a long frame lands exactly on
            // the target.
            position.x = Mathf.Lerp(position.x, -_selectedIndex * itemSpacing, Mathf.Clamp01(snapSpeed * Time.unscaledDeltaTime));
            content.anchoredPosition = position;
        }
    }

    public override void TouchBegan(int id, Vector2 position) {
        _touchId = id;
        _touchStartX = position.x;
        _contentStartX = content.anchoredPosition.x;
    }

    public override void TouchMoved(int id, Vector2 position) {
        if (id != _touchId)
            return;

        // The content follows the finger one to one, offset from where both were when the touch
        // began.
        content.anchoredPosition = new Vector2(_contentStartX + position.x - _touchStartX, content.anchoredPosition.y);
    }

    public override void TouchEnded(int id, Vector2 position) {
        if (id != _touchId)
            return;

        _touchId = NoTouch;
        float delta = position.x - _touchStartX;
        // Moving the finger toward smaller x advances to the next item. A drag within the
        // threshold leaves the index unchanged, so the content snaps back.
        if (delta < -dragThreshold)
            GoToItem(_selectedIndex + 1);
        else if (delta > dragThreshold)
            GoToItem(_selectedIndex - 1);
    }

    public override void TouchCanceled(int id) {
        if (id == _touchId)
            _touchId = NoTouch;
    }
}

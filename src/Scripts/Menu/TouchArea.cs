/*
 * Turns raw touch and mouse input into begin, move, end and cancel callbacks for a UI rectangle,
 * leaves what to do with them to subclasses, and calls ScrollUpdate every frame. Update converts
 * each touch position into the RectTransform's local space. It starts tracking a finger only when
 * that finger begins inside the rectangle, unless allowTouchFromAnywhere is set, and it reports
 * end or cancel only for tracked fingers. Mouse input acts as a single pointer with id -1, and is
 * used only while no finger is tracked.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TouchArea : MonoBehaviour {
    public Camera uiCamera;

    [HideInInspector]
    public bool allowTouchFromAnywhere;
    [HideInInspector]
	public bool touchEnabled = true;

    bool _mouseButtonDown;
    int _touchesDown;
    HashSet<int> _fingersDown = new HashSet<int>();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // When disabled, no callbacks fire but scrolling still updates; fingers already tracked
        // stay counted.
        if (!touchEnabled)
		{
			ScrollUpdate();
			return;
		}

        // Any finger still down from an earlier frame suppresses the mouse path below.
        bool receivedTouch = _touchesDown > 0;

        RectTransform rectTransform = GetComponent<RectTransform>();
        Vector2 touchPosition;

        foreach(Touch touch in Input.touches)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, touch.position, uiCamera, out touchPosition);

            if(touch.phase == TouchPhase.Began) {
                if(!allowTouchFromAnywhere && !RectTransformUtility.RectangleContainsScreenPoint(rectTransform, touch.position, uiCamera))
                    continue;

                TouchBegan(touch.fingerId, touchPosition);
                _fingersDown.Add(touch.fingerId);
                ++ _touchesDown;
                receivedTouch = true;
            }
            else if(touch.phase == TouchPhase.Moved) {
                // Moved is forwarded for every finger, whether or not it is tracked.
                TouchMoved(touch.fingerId, touchPosition);
            }
            else if (touch.phase == TouchPhase.Ended && _fingersDown.Remove(touch.fingerId)) {
                TouchEnded(touch.fingerId, touchPosition);
                -- _touchesDown;
            }
            else if(touch.phase == TouchPhase.Canceled && _fingersDown.Remove(touch.fingerId)) {
                TouchCanceled(touch.fingerId);
                -- _touchesDown;
            }
        }

        if(!receivedTouch)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, new Vector2(Input.mousePosition.x, Input.mousePosition.y), uiCamera, out touchPosition);

            if(Input.GetMouseButtonDown(0)) {
                if(allowTouchFromAnywhere || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition, uiCamera)) {
                    TouchBegan(-1, touchPosition);
                    _mouseButtonDown = true;
                }
            }

            // This also runs on the press frame, so TouchMoved follows TouchBegan at once.
            if(_mouseButtonDown) {
                TouchMoved(-1, touchPosition);
            }

            if (Input.GetMouseButtonUp(0) && _mouseButtonDown) {
                TouchEnded(-1, touchPosition);
                _mouseButtonDown = false;
            }
        }

        ScrollUpdate();
    }

    public abstract void ScrollUpdate();

    public abstract void TouchBegan(int id, Vector2 position);
    public abstract void TouchMoved(int id, Vector2 position);
    public abstract void TouchEnded(int id, Vector2 position);
    public abstract void TouchCanceled(int id);
}

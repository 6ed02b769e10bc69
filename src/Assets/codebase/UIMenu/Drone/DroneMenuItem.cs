/*
 * Flies a UI element along an animation curve between screen points supplied by a
 * DroneMenuHandler. MoveToPosition or MoveToHide records the start and end points, resets the
 * flight timer and sets _movingDirection to -1. Update then feeds UpdateFlight unscaled time
 * multiplied by the handler's MoveSpeedMultiplier until _moveTime has elapsed. Both move calls
 * return the real-time duration of the flight. SetHandler must be called before any move, because
 * every step reads Handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class DroneMenuItem : MonoBehaviour
{
    public string name;
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right,
    };

    public Direction hideDirection;
    public AnimationCurve moveCurve;

    [HideInInspector]
    public int positionIndex;

    protected float _moveTimePosition;
    protected float _moveTime = 1.0f;
    protected Vector2 _moveStartPosition;
    protected Vector2 _moveEndPosition;
    /// <summary>
    /// A value of 0 means idle and -1 plays the curve from start to end. A positive value would
    /// play it from the end back to the start.
    /// </summary>
    protected int _movingDirection;
    protected RectTransform _rectTransform;

    [HideInInspector]
    public DroneMenuHandler Handler { get; set; }

    void Start()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        if (_movingDirection != 0)
        {
            UpdateFlight(Time.unscaledDeltaTime * Handler.MoveSpeedMultiplier);
        }
    }

    public virtual float MoveToPosition(int positionIndex)
    {
        // RectTransform bugs out when we don't get the component every time
        _rectTransform = GetComponent<RectTransform>();

        _moveStartPosition = _rectTransform.position;
        _moveEndPosition = Handler.PositionVector(positionIndex);
        _movingDirection = -1;
        _moveTimePosition = 0.0f;
        this.positionIndex = positionIndex;

        // Example: with _moveTime 1 and a multiplier of 2, each frame advances the timer twice as
        // fast, so the flight takes 0.5 real seconds.
        return _moveTime / Handler.MoveSpeedMultiplier;
    }

    public float MoveToHide()
    {
        return MoveToHide(hideDirection);
    }

    public virtual float MoveToHide(Direction direction)
    {
        // RectTransform bugs out when we don't get the component every time
        _rectTransform = GetComponent<RectTransform>();

        _moveStartPosition = _rectTransform.position;
        // The hide target is relative: the handler's offset for this item is added to wherever the
        // item currently stands.
        _moveEndPosition = _moveStartPosition + Handler.OffsetVector(this);
        _movingDirection = -1;
        _moveTimePosition = 0.0f;

        return _moveTime / Handler.MoveSpeedMultiplier;
    }

    public virtual void UpdateFlight(float dt)
    {
        bool finished = false;
        // Hack: Clamp deltaTime to avoid UI transition flicker after returning here after playing a match
        dt = Mathf.Min(dt, 0.05f);

        _moveTimePosition += dt;
        if (_moveTimePosition >= _moveTime)
        {
            _moveTimePosition = _moveTime;
            finished = true;
        }

        // t runs from 0 to 1 and is fed to moveCurve. The curve may overshoot, so the position is
        // not limited to the segment between the two points.
        float t = _movingDirection > 0 ? _moveTime - _moveTimePosition : _moveTimePosition;
        t /= _moveTime;
        Vector2 position = _moveStartPosition
                           + (_moveEndPosition - _moveStartPosition) * moveCurve.Evaluate(t);
        _rectTransform.position = position;

        if (finished)
        {
            _movingDirection = 0;
        }
    }

    public void SetHandler(DroneMenuHandler handler)
    {
        Handler = handler;
    }
}

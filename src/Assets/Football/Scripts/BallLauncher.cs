/*
 * Releases queued balls one at a time. It activates each ball and sets its velocity to
 * launchVelocity, waiting launchDelay before the first release and launchInterval between later
 * ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallLauncher : MonoBehaviour
{
    public float launchDelay = 1f;
    public float launchInterval = 0.5f;
    public Vector2 launchVelocity = new Vector2(0f, -50f);

    private readonly List<GameObject> _queue = new List<GameObject>();
    private float _timer;

    private void Awake()
    {
        _timer = launchDelay;
    }

    public void ClearQueue()
    {
        _queue.Clear();
    }

    public void AddToLaunchQueue(GameObject ball)
    {
        // Duplicates are ignored, so a ball can be queued only once.
        if (!_queue.Contains(ball))
        {
            _queue.Add(ball);
        }
    }

    public void ResetTimer()
    {
        _timer = launchDelay;
    }

    /// <summary>
    /// Reuses the same countdown, so the next release waits for delay instead of launchDelay.
    /// </summary>
    public void StartDelayedSuddenDeath(float delay)
    {
        _timer = delay;
    }

    private void Update()
    {
        // The timer only runs while something is queued, so a delay set on an empty queue waits
        // until a ball arrives.
        if (_queue.Count == 0)
        {
            return;
        }

        _timer -= Time.deltaTime;
        if (_timer > 0f)
        {
            return;
        }

        GameObject ball = _queue[0];
        _queue.RemoveAt(0);
        _timer = launchInterval;
        // A destroyed ball is still dequeued and still uses up one interval.
        if (ball != null)
        {
            ball.SetActive(true);
            ball.GetComponent<Rigidbody2D>().velocity = launchVelocity;
        }
    }
}

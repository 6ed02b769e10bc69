/*
 * Pulls every live particle of this particle system toward the center of a target RectTransform
 * and removes each particle on arrival. When coinImage is set, each arrival also grows that
 * image's CoinSize. Start caches the system and its start lifetime and computes the target point.
 * UpdatePosition, UpdateTarget and RestoreDefaultPosition recompute the point when the emitter or
 * the target moves.
 */
using UnityEngine;

[RequireComponent( typeof( ParticleSystem))]
public class ParticleAttraction : MonoBehaviour 
{
  public Transform target;
  private Vector3 _targetPosition;
  private ParticleSystem _particleSystem;
  private Vector3 _direction;
  private Vector3 _movement;
  private ParticleSystem.Particle[] _particles = new ParticleSystem.Particle[1000];
  private float _maxSpeed = 12f;
  private float _particleTotalLifetime;
  private Vector3 _defaultPosition;
  public RectTransform coinImage;
  private CoinSize _coinSize;

  public ParticleAttraction()
  {

  }

  public void RestoreDefaultPosition()
  {
    CalculateTargetPosition();
  }

  void Start () 
  {
    // Increase coin image size when particles hit it
    if (coinImage != null)
    {
      _coinSize = coinImage.GetComponent<CoinSize>();
    }

    _defaultPosition = transform.position;
    _particleSystem = GetComponent<ParticleSystem>();
    _particleTotalLifetime = _particleSystem.startLifetime;
    CalculateTargetPosition();
  }

  private Vector2 WorldToCanvasPosition(RectTransform canvas, Camera camera, Vector3 position)
  {
    Vector2 canvasPosition = camera.WorldToViewportPoint(position);
      
    canvasPosition.x *= canvas.sizeDelta.x;
    canvasPosition.y *= canvas.sizeDelta.y;
    canvasPosition.x -= canvas.sizeDelta.x * canvas.pivot.x;
    canvasPosition.y -= canvas.sizeDelta.y * canvas.pivot.y;
      
    return canvasPosition;
  }

  private void CalculateTargetPosition()
  {
    Vector3 center = target.GetComponent<RectTransform>().rect.center;
    _targetPosition = target.GetComponent<RectTransform>().TransformPoint(center);
    // The point is stored as an offset from this object's position with z set to 0. Update
    // compares it directly with particle positions.
    _targetPosition -= transform.position;
    _targetPosition.z = 0f;
  }

	public void UpdatePosition(Vector3 position)
  {
    transform.position = position;
    CalculateTargetPosition();
  }

  public void UpdateTarget()
  {
    CalculateTargetPosition();
  }

	void Update () 
  {
    // The buffer is resized to the current particle count each frame, so GetParticles and
    // SetParticles cover every live particle.
    _particles = new ParticleSystem.Particle[_particleSystem.particleCount];
    int amountOfAliveParticles = _particleSystem.GetParticles(_particles);
    for (int i = 0; i < amountOfAliveParticles; i++)
    {
      ParticleSystem.Particle particle = _particles[i];
      _direction = (_targetPosition - particle.position).normalized;
      // Speed grows with particle age (start lifetime minus remaining lifetime) minus 0.15, times
      // 70 and the frame time, capped at _maxSpeed. Example: at age 0.65 s and 60 fps, 0.5 × 70 /
      // 60 ≈ 0.58 units per frame. Particles younger than 0.15 s do not move.
      float speed = Mathf.Clamp(Time.deltaTime * (_particleTotalLifetime - particle.lifetime + -0.15f) * 70, 0, _maxSpeed);
      _movement = _direction * speed;
      float distance = Vector3.Distance(_targetPosition, particle.position);
      // A step that would reach or pass the target snaps the particle onto it instead.
      if (_movement.magnitude < distance)
      {
        particle.position += _movement;
      }
      else
      {
        particle.position = _targetPosition;
        particle.velocity = Vector3.zero;
        // A negative remaining lifetime makes the system remove the particle.
        particle.lifetime -= 999;

        // Increase coin image size when particles hit it
        if (coinImage != null)
        {
          _coinSize.IncreaseSize();
        }
        
      }
      _particles[i] = particle;
    }
    _particleSystem.SetParticles(_particles, amountOfAliveParticles);
  }
}

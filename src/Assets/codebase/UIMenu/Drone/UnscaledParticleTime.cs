/*
 * Keeps a particle system playing at real-time speed while timeScale is below 0.95, by simulating
 * it every frame with unscaled delta time.
 */
using UnityEngine;

public class UnscaledParticleTime : MonoBehaviour 
{
  private ParticleSystem _particleSystem;

  public UnscaledParticleTime()
  {

  }

  void Start () 
  {
    _particleSystem = GetComponent<ParticleSystem>();
  }

  void Update () 
  {
    if (Time.timeScale < 0.95f)
    {
      _particleSystem.Simulate(Time.unscaledDeltaTime, true, false);
    }
  }
}

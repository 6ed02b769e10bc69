/*
 * Turns the spinEffect transform clockwise about z at spinSpeed degrees per second once StartSpin
 * has been called.
 */
using UnityEngine;

public class EffectButton : MonoBehaviour
{
    public Transform spinEffect;
    public float spinSpeed = 90f;

    private bool _spinning;

    public void StartSpin()
    {
        _spinning = true;
    }

    private void Update()
    {
        if (_spinning)
        {
            Vector3 angles = spinEffect.localEulerAngles;
            // Unscaled time keeps the spin going while Time.timeScale is zero, such as during a
            // pause.
            angles.z -= spinSpeed * Time.unscaledDeltaTime;
            spinEffect.localEulerAngles = angles;
        }
    }
}

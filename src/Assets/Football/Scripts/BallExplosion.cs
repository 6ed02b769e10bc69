/*
 * Pushes every rigidbody on the car, helmet and football layers within radius outward from this
 * object.
 */
using UnityEngine;

public class BallExplosion : MonoBehaviour
{
    public float radius = 120f;

    public void Explode(int force)
    {
        int layers = (1 << LayerMask.NameToLayer("Cars")) | (1 << LayerMask.NameToLayer("Helmets")) | (1 << LayerMask.NameToLayer("Football"));
        foreach (Collider2D hit in Physics2D.OverlapCircleAll(transform.position, radius, layers))
        {
            Rigidbody2D body = hit.GetComponent<Rigidbody2D>();
            // Skips colliders without a body and this object's own collider.
            if (body == null || hit.gameObject == gameObject)
            {
                continue;
            }

            // The direction is normalized, so each body gets the same force magnitude whatever its
            // distance.
            Vector2 direction = (hit.transform.position - transform.position).normalized;
            body.AddForce(direction * force);
        }
    }
}

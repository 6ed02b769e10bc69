/*
 * Bobs two effect objects up and down together from their starting positions for a set time, then
 * hides them. StartEffect captures the base positions and starts the GoalEffect coroutine; each
 * frame currentY moves by currentSpeed between MinY and MaxY. SetSpeedTo eases currentSpeed toward
 * a new Speed through ChangeSpeed. Start hides both objects and runs a 2-second effect.
 */
using UnityEngine;
using System.Collections;

public class GoalEffects : MonoBehaviour
{
    public GameObject Effect1;
    public GameObject Effect2;
    public float Speed = 2f;
    public float MaxY = 7f;
    public float MinY = 1f;
    float currentSpeed = 0f;
    /// <summary>
    /// currentY and goingUp are not reset by StartEffect, so a new effect continues from the last
    /// offset and direction.
    /// </summary>
    float currentY = 0f;
    Vector3 position1;
    Vector3 position2;
    float timer;
    public bool UseEffect = true;
    bool goingUp = true;

    void Start()
    {
        Effect1.SetActive(false);
        Effect2.SetActive(false);

        StartEffect(2f);
    }

    public void StartEffect(float time)
    {
        timer = time;
        currentSpeed = Speed;
        position1 = Effect1.transform.position;
        position2 = Effect2.transform.position;

        StartCoroutine(GoalEffect());
    }

    public void SetSpeedTo(float speed)
    {
        Speed = speed;
        StartCoroutine(ChangeSpeed());
    }

    /// <summary>
    /// Moves currentSpeed by 1 per frame toward Speed and clamps on arrival; e.g. from 2 to 4.5 it
    /// goes 3, 4, 4.5.
    /// </summary>
    IEnumerator ChangeSpeed()
    {
        while(currentSpeed != Speed)
        {
            if(currentSpeed < Speed)
            {
                currentSpeed++;
                if(currentSpeed > Speed)
                {
                    currentSpeed = Speed;
                }
            }
            else
            {
                currentSpeed--;
                if(currentSpeed < Speed)
                {
                    currentSpeed = Speed;
                }
            }
            yield return null;
        }
    }

    IEnumerator GoalEffect()
    {
        Effect1.SetActive(true);
        Effect2.SetActive(true);

        while (UseEffect)
        {
            if (goingUp)
            {
                // Steps are per frame, not scaled by time; with Speed 2, MinY 1 and MaxY 7,
                // starting from 0 the offset goes 2, 4, 6, 7, then 5, 3, 1 and up again.
                currentY += currentSpeed;
                if (currentY >= MaxY)
                {
                    goingUp = false;
                    currentY = MaxY;
                }
            }
            else
            {
                currentY -= currentSpeed;
                if (currentY <= MinY)
                {
                    goingUp = true;
                    currentY = MinY;
                }
            }

            Effect1.transform.position = position1 + new Vector3(0, currentY, 0);
            Effect2.transform.position = position2 + new Vector3(0, currentY, 0);
            // Only the duration uses deltaTime; the effect stops when timer drops below 0 or
            // UseEffect is false.
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                break;
            }

            yield return null;
        }

        Effect1.SetActive(false);
        Effect2.SetActive(false);
    }
}

/*
 * Credits scoringPlayer on the linked counter whenever a collider tagged Football enters this
 * goal's trigger.
 */
using UnityEngine;

public class FootballGoal : MonoBehaviour
{
    public ScoreCounter game;
    public int scoringPlayer = 1;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Football"))
        {
            game.ScoreForPlayer(scoringPlayer);
        }
    }
}

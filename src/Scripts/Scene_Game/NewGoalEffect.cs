/*
 * Plays a burst of the child GoalExplosion particle effect. ShowFireworks finds the child once and
 * caches its start position. A coroutine then moves it to random offsets around that position
 * every 0.3 seconds until the timer runs out, and then hides it.
 */
using UnityEngine;
using System.Collections;

public class NewGoalEffect : MonoBehaviour 
{
	ParticleSystem goalEffect;
	Vector3 origPos;
	float timer = 0;
	int minX = -15;
	int maxX = 15;
	int minY = -20;
	int maxY = 20;

	public void ShowFireworks()
	{
		if ( goalEffect == null )
		{
			goalEffect = transform.Find( "GoalExplosion" ).GetComponent<ParticleSystem>();
			origPos = goalEffect.gameObject.transform.localPosition;
		}
		
		if ( goalEffect != null )
		{
			// Two seconds in 0.3 steps gives 7 placements (2, 1.7, ... 0.2, then -0.1 ends the
			// loop).
			timer = 2;
			StartCoroutine( showEffects() );
		}
		else Debug.Log( "No particle system found for goal effects" );
	}

	private IEnumerator showEffects()
	{
		while ( timer > 0 )
		{
			goalEffect.gameObject.SetActive( true );
			timer -= 0.3f;
			Vector3 pos = origPos;
			// Integer Range excludes the maximum, so offsets run from -15 to 14 and from -20 to
			// 19.
			pos += new Vector3( Random.Range( minX, maxX ), Random.Range( minY, maxY ), 0 );
			goalEffect.gameObject.transform.localPosition = pos;

			yield return new WaitForSeconds( 0.3f );
		}

		goalEffect.gameObject.SetActive( false );
	}
}

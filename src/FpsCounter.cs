/*
 * Shows a frames-per-second reading in a Text label in debug builds only, averaged over
 * measureInterval seconds of real time.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FpsCounter : MonoBehaviour
{
	public float measureInterval;

	private Text label;

	private int frames;

	private float accumulatedTime;

	private float previousMeasureTime;

	private void Awake()
	{
		if (!Debug.isDebugBuild)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		previousMeasureTime = Time.realtimeSinceStartup;
	}

	private void Start()
	{
		label = GetComponent<Text>();
		// A zero or negative interval falls back to 0.5 seconds.
		if (measureInterval <= 0f)
		{
			measureInterval = 0.5f;
		}
	}

	private void Update()
	{
		frames++;
		// Real time since the last frame, unaffected by Time.timeScale.
		accumulatedTime += Time.realtimeSinceStartup - previousMeasureTime;
		previousMeasureTime = Time.realtimeSinceStartup;
		if (accumulatedTime >= measureInterval)
		{
			// Average over the interval: 30 frames across 0.5 seconds gives 60.
			int fps = (int)(frames / accumulatedTime);
			label.text = "Fps " + fps;
			accumulatedTime = 0f;
			frames = 0;
		}
	}
}

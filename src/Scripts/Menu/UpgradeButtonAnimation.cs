/*
 * Loops a three-arrow pulse. The arrows fade in one after another from bottom to top, stay at full
 * opacity for waitTime seconds, then fade out in the same order and wait again before repeating.
 * Each Update adds or subtracts fadeSpeed from alpha once per frame, so the fade rate depends on
 * frame rate; at 0.05 an arrow takes about 20 frames. Colors are forced to white, and only alpha
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeButtonAnimation : MonoBehaviour {

    public Image arrowTop;
    public Image arrowMid;
    public Image arrowBottom;

    private float waitTimer = 0.0f;
    private bool fadeIn = true;
    private bool fadeOut = false;
    public float fadeSpeed = 0.05f;
    public float waitTime = 0.3f;
    

    // Use this for initialization
    void Start()
    {        
    }

    // Update is called once per frame
    void Update()
    {
        if (fadeIn)
        {
            // The code doesn't clamp alpha here, so the bottom arrow keeps growing past 1 while
            // the later arrows fade in; when the phase ends, all three are set to exactly 1.
            arrowBottom.color = new Vector4(1, 1, 1, arrowBottom.color.a + fadeSpeed);
            if (arrowBottom.color.a >= 1)
            {
                arrowMid.color = new Vector4(1, 1, 1, arrowMid.color.a + fadeSpeed);
                if (arrowMid.color.a >= 1)
                {
                    arrowTop.color = new Vector4(1, 1, 1, arrowTop.color.a + fadeSpeed);
                    if (arrowTop.color.a >= 1)
                    {
                        waitTimer += Time.deltaTime;
                        if (waitTimer >= waitTime)
                        {
                            fadeIn = false;
                            // Fade-out begins in this same frame, because the fadeOut block below
                            // runs after this one.
                            fadeOut = true;
                            arrowBottom.color = new Vector4(1, 1, 1, 1);
                            arrowMid.color = new Vector4(1, 1, 1, 1);
                            arrowTop.color = new Vector4(1, 1, 1, 1);
                            waitTimer = 0.0f;
                        }
                    }
                }
            }
        }
            

        if(fadeOut)
        {
            arrowBottom.color = new Vector4(1, 1, 1, arrowBottom.color.a - fadeSpeed);
            if (arrowBottom.color.a <= 0)
            {
                arrowMid.color = new Vector4(1, 1, 1, arrowMid.color.a - fadeSpeed);
                if (arrowMid.color.a <= 0)
                {
                    arrowTop.color = new Vector4(1, 1, 1, arrowTop.color.a - fadeSpeed);
                    if (arrowTop.color.a <= 0)
                    {
                        // Both phases share one wait timer, which is reset at each switch.
                        waitTimer += Time.deltaTime;
                        if (waitTimer >= waitTime)
                        {
                            fadeIn = true;
                            fadeOut = false;
                            arrowBottom.color = new Vector4(1, 1, 1, 0);
                            arrowMid.color = new Vector4(1, 1, 1, 0);
                            arrowTop.color = new Vector4(1, 1, 1, 0);
                            waitTimer = 0.0f;
                        }
                    }
                }
            }
        }
    }
}

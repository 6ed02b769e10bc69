/*
 * Cycles one Image through imgArray by fading. It fades out, switches to the next sprite while
 * fully transparent (wrapping to the first after the last), fades back in, then holds at full
 * opacity for stayStillTime seconds. One fadeSpeed value drives both directions: it is subtracted
 * each frame and its sign flips at each end.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZoomInOutWheel : MonoBehaviour {

    public Image currentImage;
    public Sprite[] imgArray;
    public float fadeSpeed = 0.1f;
    public float stayStillTime = 1.0f;

    private float stayStillCounter = 0;
    private int imgIndex = 0;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (currentImage.color.a >= 1.0f && stayStillCounter < stayStillTime)
        {
            stayStillCounter += Time.deltaTime;
        }
        else
        {
            currentImage.color = new Vector4(1, 1, 1, currentImage.color.a - fadeSpeed);
        }

        if (currentImage.color.a <= 0 || currentImage.color.a >= 1)
        {
            // During the hold alpha stays at 1, so the sign flips every frame; whichever sign is
            // left when the hold ends, fading out begins within one frame.
            fadeSpeed = -fadeSpeed;

            if (currentImage.color.a <= 0)
            {
                currentImage.color = new Vector4(1, 1, 1, 0);
                imgIndex++;
                stayStillCounter = 0;
                if(imgIndex >= imgArray.Length)
                {
                  imgIndex = 0;
                }
                currentImage.sprite = imgArray[imgIndex];
            }
            else if(currentImage.color.a >= 1)
            {
                currentImage.color = new Vector4(1, 1, 1, 1);
            }
        }
    }
}

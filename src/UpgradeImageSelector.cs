/*
 * Shows the first sprite whose name ends in "_" plus the id, so 3 matches "car_3" but not
 * "car_13"; without a match the Image is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeImageSelector : MonoBehaviour {

	public Sprite[] images;

	public void SetImage(int id)
	{
        foreach(Sprite image in images)
        {
            if(image.name.EndsWith("_" + id))
            {
                GetComponent<Image>().sprite = image;
                GetComponent<Image>().enabled = true;
                break;
            }
        }
	}
	
}

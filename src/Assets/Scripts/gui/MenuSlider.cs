/*
 * Flips the slidingPanel between active and inactive on each Toggle call.
 */
using UnityEngine;

public class MenuSlider : MonoBehaviour
{
    public GameObject slidingPanel;

    public void Toggle()
    {
        slidingPanel.SetActive(!slidingPanel.activeSelf);
    }
}

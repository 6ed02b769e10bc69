/*
 * Drives a slot-machine style strip of sprite images, plus a press effect. Start fills the images
 * with consecutive sprites from casinoImages. UpdateImages then moves each sprite one image along,
 * from image1 toward image4, and puts the next sprite into image1. The upgrade variant uses only
 * image1 and image2 and also carries each image's first-child marker. index names the next sprite
 * to show and may sit one past the end, which the update methods wrap.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Wheel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Sprite[] casinoImages;
    public Image image1;
    public Image image2;
    public Image image3;
    public Image image4;
    public bool isUpgradeWheel = false;

    private int index = 0;
    /// <summary>
    /// heldDown tracks a press that began on this wheel; moved tracks whether the 5-unit downward
    /// offset on image1's grandparent is currently applied, so that it is removed exactly once.
    /// </summary>
    private bool heldDown = false;
    private bool moved = false;
    private bool spin = true;
    private bool active = true;

    public void OnEnable()
    {
        heldDown = false;
        // If the object was disabled mid-press, the offset is undone here so the wheel doesn't
        // stay lowered.
        if (moved)
        {
            Vector2 pos = image1.transform.parent.parent.GetComponent<RectTransform>().anchoredPosition;
            pos.y += 5;
            image1.transform.parent.parent.GetComponent<RectTransform>().anchoredPosition = pos;
            moved = false;
        }
    }

    public void Start()
    {
        if (isUpgradeWheel)
        {
            index = UnityEngine.Random.Range(0, casinoImages.Length);
            image1.sprite = casinoImages[index];
            image1.SetNativeSize();

            // Sprite names must be "title_upgrade_car_" plus an integer, and that integer indexes
            // characterUpgradePoints: "title_upgrade_car_3" gives 3, while any other form makes
            // int.Parse throw.
            int characterId = int.Parse(casinoImages[index].name.Replace("title_upgrade_car_", string.Empty));
            if (SingletonBase<GameManager>.Instance.PlayerData.characterUpgradePoints[characterId] > 0)
            {
                // The marker child is only switched on here, never off, so its starting state
                // comes from the scene.
                image1.transform.GetChild(0).GetComponent<Image>().enabled = true;
            }

            index++;
            if (index >= casinoImages.Length)
            {
                index = 0;
            }
            image2.sprite = casinoImages[index];
            characterId = int.Parse(casinoImages[index].name.Replace("title_upgrade_car_", string.Empty));
            image2.SetNativeSize();
            if (SingletonBase<GameManager>.Instance.PlayerData.characterUpgradePoints[characterId] > 0)
            {
                image2.transform.GetChild(0).GetComponent<Image>().enabled = true;
            }
            // There is no wrap here: with 4 sprites and a random start of 2, image1 gets 2, image2
            // gets 3 and index becomes 4, which UpdateUpgradeImages turns into 0.
            index++;
        }
        else
        {

            if (image4 != null)
            {
                // Fills from image4 upward so image1 ends with the newest sprite, matching
                // UpdateImages, which feeds new sprites in at image1. Here only image1 is
                // required.
                image4.sprite = casinoImages[index];
                image4.SetNativeSize();
                index++;
                if (index >= casinoImages.Length)
                {
                    index = 0;
                }
            }
            if (image3 != null)
            {
                image3.sprite = casinoImages[index];
                image3.SetNativeSize();
                index++;
                if (index >= casinoImages.Length)
                {
                    index = 0;
                }
            }
            if (image2 != null)
            {
                image2.sprite = casinoImages[index];
                image2.SetNativeSize();
                index++;
                if (index >= casinoImages.Length)
                {
                    index = 0;
                }
            }
            image1.sprite = casinoImages[index];
            image1.SetNativeSize();
            index++;
        }
    }

    public void UpdateImages()
    {      
        // Unlike Start, this uses image2 to image4 without checks, so all four must be assigned.
        // The parent of image1 is reset to (0,0) before the sprites shift.
        image1.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);        
        image4.sprite = image3.sprite;
        image4.SetNativeSize();

        image3.sprite = image2.sprite;
        image3.SetNativeSize();

        image2.sprite = image1.sprite;
        image2.SetNativeSize();

        if (index >= casinoImages.Length)
        {
            index -= casinoImages.Length;
        }
        image1.sprite = casinoImages[index];
        image1.SetNativeSize();
        index++;
    }

    public void UpdateUpgradeImages()
    {
        image1.sprite = image2.sprite;
        image1.SetNativeSize();
        // The marker moves with its sprite, and image2's marker is then recomputed for the new
        // car, switched either on or off.
        image1.transform.GetChild(0).GetComponent<Image>().enabled = image2.transform.GetChild(0).GetComponent<Image>().enabled;
        if (index >= casinoImages.Length)
        {
            index -= casinoImages.Length;
        }
        image2.sprite = casinoImages[index];
        image2.SetNativeSize();
        int characterId = int.Parse(casinoImages[index].name.Replace("title_upgrade_car_", string.Empty));
        if (SingletonBase<GameManager>.Instance.PlayerData.characterUpgradePoints[characterId] > 0)
        {
            image2.transform.GetChild(0).GetComponent<Image>().enabled = true;
        }
        else
        {
            image2.transform.GetChild(0).GetComponent<Image>().enabled = false;
        }
        index++;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Vector2 pos = image1.transform.parent.parent.GetComponent<RectTransform>().anchoredPosition;
        pos.y -= 5;
        image1.transform.parent.parent.GetComponent<RectTransform>().anchoredPosition = pos;
        heldDown = true;
        moved = true;
    }

    /// <summary>
    /// Raises the wheel only if the offset is still applied, so a release after the pointer left
    /// doesn't raise it twice.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (moved)
        {
            Vector2 pos = image1.transform.parent.parent.GetComponent<RectTransform>().anchoredPosition;
            pos.y += 5;
            image1.transform.parent.parent.GetComponent<RectTransform>().anchoredPosition = pos;
            moved = false;
        }
        heldDown = false;
    }

    /// <summary>
    /// Re-entering while the press is held applies the offset again; leaving removes it but keeps
    /// heldDown, so the wheel can be lowered again.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (heldDown)
        {
            Vector2 pos = image1.transform.parent.parent.GetComponent<RectTransform>().anchoredPosition;
            pos.y -= 5;
            image1.transform.parent.parent.GetComponent<RectTransform>().anchoredPosition = pos;
            moved = true;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (heldDown)
        {
            Vector2 pos = image1.transform.parent.parent.GetComponent<RectTransform>().anchoredPosition;
            pos.y += 5;
            image1.transform.parent.parent.GetComponent<RectTransform>().anchoredPosition = pos;
            moved = false;
        }
    }
}

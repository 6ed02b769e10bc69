/*
 * Fills the car selection scroll view with one entry per car and records the selected car as the
 * active character.
 */
using UnityEngine;

public class PortraitScrollView : ScrollViewBehavior {
	public GameObject itemPrefab;

	public void Refresh () {
		// Destroys old entries before rebuilding, so entries never pile up.
		foreach (GameObject item in _items) {
			Destroy (item);
		}
		_items.Clear ();

		foreach (CarBehavior car in StaticDataObjects.Cars) {
			GameObject item = Instantiate (itemPrefab);
			item.name = "Car" + car.id;
			item.transform.SetParent (content, false);
			// Places entries in a row: the third car sits at 2 × itemSpacing.
			item.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (_items.Count * itemSpacing, 0f);
			item.GetComponent<CarSelectionScrollViewItem> ().objectId = car.id;
			item.SetActive (true);
			_items.Add (item);
		}
	}

	public override void GoToItem (int index) {
		base.GoToItem (index);
		// Reads the car id stored on the entry at the new selection.
		SingletonBase<GameManager>.Instance.activeCharacter = ObjectAtIndex (_selectedIndex).GetComponent<CarSelectionScrollViewItem> ().objectId;
	}
}

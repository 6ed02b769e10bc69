/*
 * Keeps promotion items ordered from highest to lowest priority. DismissPromotionItem drops the
 * first item and does nothing when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class PromotionManager
{
	private List<PromotionItem> _items = new List<PromotionItem>();

	public void Initialize()
	{
		_items = new List<PromotionItem>(PromotionData.PromotionItems);
		_items.Sort((a, b) => b.priority.CompareTo(a.priority));
	}

	public void DismissPromotionItem()
	{
		if (_items.Count == 0)
		{
			return;
		}
		Debug.Log("Promotion item " + _items[0].id + " dismissed");
		_items.RemoveAt(0);
	}
}

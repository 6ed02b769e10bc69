/*
 * Loads a sprite by name from the Resources folder "Sprites".
 */
using UnityEngine;

public class AssetManager : SingletonBase<AssetManager>
{
	public Sprite GetSprite(string name)
	{
		return Resources.Load<Sprite>("Sprites/" + name);
	}
}

/*
 * Asset type that wraps one serializable sprite array for editing in Unity.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteCollection {
    public Sprite[] sprites;
}
 
public class SpriteCollectionScriptableObject : ScriptableObject {
    [SerializeField]
    public SpriteCollection spriteCollection;
}

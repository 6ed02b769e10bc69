/*
 * A component holding only a parameterless delegate type, BtnDelegate.
 */
using UnityEngine;

public class Slider : MonoBehaviour
{
    public delegate void BtnDelegate();
}

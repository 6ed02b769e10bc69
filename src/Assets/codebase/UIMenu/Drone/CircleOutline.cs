/*
 * Subclass of the UI Shadow effect with no members of its own.
 */
using UnityEngine.UI;

public class CircleOutline : Shadow
{
}

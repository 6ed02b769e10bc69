/*
 * Resizes a goal built from the children of this object's first child. Goal1 and Goal2 are centred
 * at half the height with a BoxCollider2D height of size plus 66, Top sits at the full height, and
 * Middle's y scale is size + 1. ResizeGoal applies a size at once. StartResizer runs Resizer,
 * which applies CurrentSize each frame and steps it by step toward NewSize.
 */
using UnityEngine;
using System.Collections;

public class GoalResizer : MonoBehaviour
{
    public float CurrentSize;
    public float NewSize;
    public bool ContinuousResize;
    GameObject goal;
    Vector3 position;
    GameObject child;
    Vector2 colliderSize;
    Vector3 scale;
    float step = 1f;

    /// <summary>
    /// Extra collider height added below and above the goal opening.
    /// </summary>
    private int _height_up = 33;
    private int _height_down = 33;

    bool resize = true;

    public void StartResizer(float size, float stepSize)
    {
        step = stepSize;
        NewSize = size;
        resize = true;
        StartCoroutine(Resizer());
    }

    /// <summary>
    /// A size of 0 means CurrentSize, so 0 itself cannot be applied. E.g. size 100 puts Goal1 and
    /// Goal2 at y 50 with collider height 166, Top at y 100 and Middle's y scale at 101.
    /// </summary>
    public void ResizeGoal(float size = 0)
    {
        if (size == 0)
            size = CurrentSize;

        // Only children named Goal1, Goal2, Top and Middle are changed; any others are left as
        // they are.
        goal = transform.GetChild(0).gameObject;
        for (int i = 0; i < goal.transform.childCount; i++)
        {
            child = goal.transform.GetChild(i).gameObject;
            if (child.name == "Goal1" || child.name == "Goal2")
            {
                position = child.transform.localPosition;
                position.y = size / 2;
                child.transform.localPosition = position;

                colliderSize = child.GetComponent<BoxCollider2D>().size;
                colliderSize.y = size + _height_down + _height_up;
                child.GetComponent<BoxCollider2D>().size = colliderSize;
            }
            else if (child.name == "Top")
            {
                position = child.transform.localPosition;
                position.y = size;
                child.transform.localPosition = position;
            }
            else if (child.name == "Middle")
            {
                position = child.transform.localScale;
                position.y = size + 1;
                child.transform.localScale = position;
            }
        }
    }

    /// <summary>
    /// The layout is applied before each step, so the final size is applied in the else branch.
    /// E.g. with CurrentSize 100, NewSize 130 and step 20: frame 1 applies 100 and moves to 120,
    /// frame 2 applies 120 and moves to 130, and frame 3 applies 130 and stops unless
    /// ContinuousResize is set.
    /// </summary>
    IEnumerator Resizer()
    {
        while (resize)
        {
            if (CurrentSize != NewSize)
            {
                goal = transform.GetChild(0).gameObject;
                for (int i = 0; i < goal.transform.childCount; i++)
                {
                    child = goal.transform.GetChild(i).gameObject;
                    if (child.name == "Goal1" || child.name == "Goal2")
                    {
                        position = child.transform.localPosition;
                        position.y = CurrentSize / 2;
                        child.transform.localPosition = position;

                        colliderSize = child.GetComponent<BoxCollider2D>().size;
                        colliderSize.y = CurrentSize + _height_down + _height_up;
                        child.GetComponent<BoxCollider2D>().size = colliderSize;
                    }
                    else if (child.name == "Top")
                    {
                        position = child.transform.localPosition;
                        position.y = CurrentSize;
                        child.transform.localPosition = position;
                    }
                    else if(child.name == "Middle")
                    {
                        position = child.transform.localScale;
                        position.y = CurrentSize + 1;
                        child.transform.localScale = position;
                    }
                }

                if (CurrentSize < NewSize)
                {
                    // step must be positive, or CurrentSize never reaches NewSize and the loop
                    // keeps going.
                    CurrentSize += step;
                    if (CurrentSize > NewSize)
                    {
                        CurrentSize = NewSize;
                    }
                }
                else
                {
                    CurrentSize -= step;
                    if (CurrentSize < NewSize)
                    {
                        CurrentSize = NewSize;
                    }
                }
                yield return null;
            }
            else
            {
                ResizeGoal(CurrentSize);
                // With ContinuousResize set, the loop stays alive and follows later changes to
                // NewSize.
                if (!ContinuousResize)
                {
                    resize = false;
                }
                yield return null;
            }
        }
    }
}

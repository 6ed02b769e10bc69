// The editor's part for the host's scene builders: objects, components and the wiring the scripts look up.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Ui
{
    /// <summary>
    /// Each object gets a RectTransform, and its active state is set before it is parented;
    /// SetParent with false keeps the local values instead of the world position.
    /// </summary>
    public static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.SetActive(active);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    /// <summary>
    /// A null parent gives a top-level object.
    /// </summary>
    public static GameObject Obj(string name, GameObject parent, bool active = true)
    {
        return Obj(name, parent == null ? null : parent.transform, active);
    }

    public static Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        Text label = Obj(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static LocalizedLabel Localized(string name, GameObject parent, string key)
    {
        // The label starts with empty text, and the key is assigned after the component has been
        // added.
        LocalizedLabel label = Label(name, parent).gameObject.AddComponent<LocalizedLabel>();
        label.localizationKey = key;
        return label;
    }

    public static Image Img(string name, GameObject parent, bool active = true)
    {
        return Obj(name, parent, active).AddComponent<Image>();
    }

    /// <summary>
    /// The button carries an Image and, only when text is non-empty, a child label named "Text"; a
    /// null onClick adds no listener.
    /// </summary>
    public static Button Btn(string name, GameObject parent, UnityAction onClick, string text = "", bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        if (text.Length > 0)
        {
            Label("Text", go, text);
        }
        return button;
    }

    /// <summary>
    /// A straight line from (0,0) to (1,1).
    /// </summary>
    public static AnimationCurve Linear()
    {
        return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    }
}

/*
 * A Text that switches to the current language's font when it starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : Text
{
    protected override void Start()
    {
        base.Start();
        font = SingletonBase<LocalizationManager>.Instance.GetCurrentFontFamily();
    }
}

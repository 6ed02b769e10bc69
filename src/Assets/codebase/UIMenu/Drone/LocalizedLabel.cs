/*
 * Fills a UI Text with the localized string for localizationKey and sets the current language's
 * font. Start caches the LocalizationManager and the Text, then renders. SetKey changes the key,
 * with or without format arguments, and renders again. The LanguageChanged subscription is held
 * only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedLabel : MonoBehaviour
{
  public string localizationKey;

  private LocalizationManager _lman;

  private string[] localizationReplaceStrings;

  private Text _text;

  public LocalizedLabel()
  {

  }

  void Start()
  {
    _lman = LocalizationManager.Instance;
    _text = GetComponent<Text>();
    SetText();
  }

	void OnEnable()
	{
		LocalizationManager.LanguageChanged += SetText;
	}

	void OnDisable()
	{
		LocalizationManager.LanguageChanged -= SetText;
	}

  public void SetKey(string key)
  {
    localizationKey = key;
    localizationReplaceStrings = null;
    SetText();
  }

  public void SetKey(string key, string[] localizationReplaceStrings)
  {
    localizationKey = key;
    this.localizationReplaceStrings = localizationReplaceStrings;
    SetText();
  }

  private void SetText()
  {
    // Calls made before Start, from the language event or from SetKey, do nothing here; Start then
    // renders whatever key is stored.
    if (_lman == null)
    {
      return;
    }

    _text.font = _lman.GetCurrentFontFamily();
    if (localizationReplaceStrings != null)
    {
      _text.text = _lman.GetFormattedString(localizationKey, localizationReplaceStrings);
    }
    else
    {
      _text.text = _lman.GetString(localizationKey);
    }
  }
}

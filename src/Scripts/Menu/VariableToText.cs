/*
 * Shows the GameManager's match-length override after the label's original text, showing
 * "Disabled" when the override is 0. The Text is rewritten only when the value changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class VariableToText : MonoBehaviour {

    /// <summary>
    /// Starts at -5 so the first Update writes the label, unless the override is itself -5.
    /// </summary>
    public int oml = -5;
    public string text = string.Empty;
    
	// Use this for initialization
	void Start () {
        text = GetComponent<Text>().text;
	}
	
	// Update is called once per frame
	void Update () {
        if(SingletonBase<GameManager>.Instance.overrideMatchLength != oml)
        {
            oml = SingletonBase<GameManager>.Instance.overrideMatchLength;
            if(oml == 0)
            {
                GetComponent<Text>().text = text + " Disabled";
            }
            else
            {
                GetComponent<Text>().text = text + " " + oml;
            }
        }
    }
}

using UnityEngine;

/// <summary>
/// Shows the text of its key in the chosen language, in that language's font, on its label.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class ReadLocalizedText : MonoBehaviour
{
    public string Key;

    void Start()
    {
        UILabel label = GetComponent<UILabel>();
        label.SetLocalizationFont();
        label.SetLocalizedText(Key);
    }
}

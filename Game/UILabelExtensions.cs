/// <summary>
/// The game's localization on NGUI labels: the text of a key in the chosen language
/// (LanguageManager), formatted with the arguments when there are any, and the language's font.
/// </summary>
public static class UILabelExtensions
{
    public static void SetLocalizedText(this UILabel label, string key, params object[] pars)
    {
        string text = LanguageManager.Instance.getValue(key);
        label.text = pars.Length > 0 ? string.Format(text, pars) : text;
    }

    public static void SetLocalizationFont(this UILabel label)
    {
        label.font = LanguageManager.Instance.GetFont();
    }
}

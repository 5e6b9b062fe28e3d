/*
 * Runs the language settings page: it marks the current language with its checkmark and switches
 * the I18N language when a language button is pressed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Honeti;

[System.Serializable]
public class LanguageCheckmark
{
    public LanguageCode languageCode;
    public GameObject checkmark;
}

public class Languages : Page
{
    public List<LanguageCheckmark> checkmarks = new List<LanguageCheckmark>();
    void Start()
    {
        var query = from flag in checkmarks
                    where flag.languageCode.Equals(I18N.instance.GetCurrentLanguage())
                    select flag.checkmark;
        // A checkmark entry must exist for the current language; ElementAt throws when the query
        // is empty.
        query.ElementAt(0).SetActive(true);
    }

    public void ReturnBtn()
    {
        ChangePage("START", AnimationDirection.RIGHT);
    }

    public void ChangeLanguage(string langCode)
    {
        foreach (var lang in checkmarks)
            lang.checkmark.gameObject.SetActive(false);

        // langCode must be a LanguageCode name; Enum.Parse throws on any other string.
        I18N.instance.setLanguage((LanguageCode) System.Enum.Parse(typeof(LanguageCode), langCode));

        var query = from check in checkmarks
                    where check.languageCode.Equals(I18N.instance.gameLang)
                    select check;

        if (query.Count() > 0)
            query.ElementAt(0).checkmark.gameObject.SetActive(true);
    }

    public override void BackBtn()
    {
        ReturnBtn();
    }
}

// Stand-in for the Honeti I18N plug-in's text component: a Text whose key starts with "^" shows
// that key's string in the current language.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Honeti
{
    public class I18NText : MonoBehaviour
    {
        internal static readonly List<I18NText> all = new List<I18NText>();

        string key;

        void Awake() => all.Add(this);

        void OnEnable() => updateTranslation();

        public void UpdateText(string key)
        {
            this.key = key;
            GetComponent<Text>().text = key;
        }

        /// <summary>Takes the key from the text when asked, or when no key is kept yet.</summary>
        public void updateTranslation(bool keyFromText = true)
        {
            var text = GetComponent<Text>();
            if ((keyFromText || key == null) && text.text.StartsWith("^"))
                key = text.text;
            if (key != null && key.StartsWith("^"))
                text.text = I18N.instance.Translate(key);
        }
    }
}

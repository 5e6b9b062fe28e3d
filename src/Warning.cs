/*
 * Shows a warning whose text is a translation key passed to ChangeWarningText.
 */
using Honeti;
using UnityEngine;
using UnityEngine.UI;

public class Warning : MonoBehaviour
{
    public Text warningText;
    public I18NText textTranslation;

    public void ChangeWarningText(string warning)
    {
        textTranslation.UpdateText(warning);
        textTranslation.updateTranslation();
    }
}

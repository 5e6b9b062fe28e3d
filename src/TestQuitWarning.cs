/*
 * A confirmation dialog for quitting the test. ChangeText sets the translated texts of its two
 * buttons and question, and YesBtn and NoBtn raise OnYes or OnNo for whoever subscribed.
 */
using UnityEngine;
using UnityEngine.UI;
using Honeti;

public class TestQuitWarning : MonoBehaviour
{
    public I18NText positiveText;
    public I18NText negativeText;
    public I18NText questionsText;

    public delegate void TestQuitHandler();
    public event TestQuitHandler OnYes;
    public event TestQuitHandler OnNo;
    
    public void ChangeText(string negative, string positive, string question)
    {
        negativeText.UpdateText(negative);
        negativeText.updateTranslation();

        positiveText.UpdateText(positive);
        positiveText.updateTranslation();

        questionsText.UpdateText(question);
        questionsText.updateTranslation();
    }

    public void YesBtn()
    {
        // With no subscribers, the button does nothing.
        if (OnYes != null)
        {
            OnYes.Invoke();
        }
    }

    public void NoBtn()
    {
        if (OnNo != null)
        {
            OnNo.Invoke();
        }
    }
}

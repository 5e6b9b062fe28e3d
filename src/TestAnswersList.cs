/*
 * Builds the list of the test's answers, one entry per answer from App. Each entry is made from
 * the correct or the wrong prefab, with a separator between neighbouring entries. On each enable
 * the title is set from the static pageTitle, which the calling page assigns before switching
 * here, and the list is rebuilt from scratch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Honeti;

/// <summary>
/// One line of the answers list; isCorrect picks which prefab draws it.
/// </summary>
public struct Answer
{
    public string answerText;
    public bool isCorrect;
}
public class TestAnswersList : Page
{
    public Transform answersHolder;
    public Transform separator;
    public Transform correctAnswerEntry;
    public Transform wrongAnswerEntry;

    public Scrollbar scrollbar;
    public ScrollRect answersList;

    private Transform answerEntry;

    /// <summary>
    /// Holds both entries and separators, so the next rebuild can destroy all of them.
    /// </summary>
    private List<Transform> answers = new List<Transform>();

    public Text pageTitleHolder;
    public I18NText textTranslation;
    /// <summary>
    /// Static so another page can set the title key before this page is enabled, as TestSummary
    /// does with "^testAnswersList".
    /// </summary>
    public static string pageTitle;

    public void OnEnable()
    {
        ChangeTitle();
        GenerateAnswersList();
    }

    public void ChangeTitle()
    {
        try
        {
            textTranslation.UpdateText(pageTitle);
            textTranslation.updateTranslation();
        }
        catch (Exception e)
        {
            // A failing translation is only logged, so the list is still generated.
            Debug.Log(e);
        }
    }

    private void GenerateAnswersList()
    {
        int count = answers.Count;
        for (int i = 0; i< count; i++)
        {
            Destroy(answers[i].gameObject);
        }
        answers.Clear();
        // Scrolling is switched off and the position reset before rebuilding, then switched on
        // again below only for long lists.
        answersList.vertical = false;
        answersList.verticalScrollbar = null;
        scrollbar.gameObject.SetActive(false);
        answersList.verticalNormalizedPosition = 0.5f;

        int answerIndex;
        for (answerIndex = 0; answerIndex < App.instance.GetAnswersList().Count; answerIndex++)
        {
            if (App.instance.GetAnswersList()[answerIndex].isCorrect)
            {
                answerEntry = correctAnswerEntry;
            }
            else
            {
                answerEntry = wrongAnswerEntry;
            }
            Transform singleAnswer = Instantiate(answerEntry, answersHolder);
            singleAnswer.SetParent(answersHolder);
            Text answerText = singleAnswer.GetComponentInChildren<Text>();
            if (answerText != null)
            {
                answerText.text = App.instance.GetAnswersList()[answerIndex].answerText;
            }
            answers.Add(singleAnswer);
            // A separator goes between entries but not after the last: 3 answers give 3 entries
            // and 2 separators, 5 items in answers.
            if (answerIndex != App.instance.GetAnswersList().Count - 1)
            {
                Transform sep = Instantiate(separator, answersHolder);
                sep.SetParent(answersHolder);
                answers.Add(sep);
            }
        }
        // After the loop answerIndex equals the number of answers; scrolling is switched on only for
        // 11 or more.
        if (answerIndex > 10)
        {
            answersList.vertical = true;
            scrollbar.gameObject.SetActive(true);
            answersList.verticalScrollbar = scrollbar;
        }
    }

    public void ReturnBtn()
    {
        // Returns to whichever page opened this one, held in previousPage.
        ChangePage(previousPage, AnimationDirection.RIGHT);
    }
    public override void BackBtn()
    {
        ReturnBtn();
    }
}

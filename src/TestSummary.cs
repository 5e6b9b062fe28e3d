/*
 * Shows the result of a finished test: counts of correct and wrong answers and a row of star
 * images. Each enable first sets every star to empty, then asks App for the number of full and
 * half stars and fills the row from the left.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Honeti;

public class TestSummary : Page
{
    public Text correctAnswers;
    public Text wrongAnswers;
    public Sprite fullStar;
    public Sprite halfStar;
    public Sprite emptyStar;
    public List<Image> starsHolder = new List<Image>();

    public Text pageTitleHolder;
    public I18NText textTranslation;

    private void OnEnable()
    {
        // Clears stars left over from an earlier result before the new ones are drawn.
        foreach(Image star in starsHolder)
        {
            star.sprite = emptyStar;
        }
        CreateStars();
        correctAnswers.text = App.instance.GetCorrectAnswers().ToString();
        wrongAnswers.text = App.instance.GetLearnWrongAnswers().ToString();
    }

    private void CreateStars()
    {
        int filledStars = 0;
        float fullStars;
        float halfStars;

        // A half star is drawn only when halfStars is exactly 1.
        App.instance.GetStarsQuantity(out fullStars, out halfStars);

        // With 2 full stars and halfStars equal to 1, images 0 and 1 become full, image 2 becomes
        // half, and filledStars ends at 3.
        for (int i = 0; i < fullStars; i++)
        {
            starsHolder[i].sprite = fullStar;
            filledStars++;
        }

        if (halfStars == 1)
        {
            starsHolder[filledStars].sprite = halfStar;
            filledStars++;
        }

        for (int i = filledStars; i < starsHolder.Count - filledStars; i++)
        {
            starsHolder[i].sprite = emptyStar;
        }
    }

    public void ReturnBtn()
    {
        ChangePage("START", AnimationDirection.RIGHT);
    }

    public void AnswersList()
    {
        // The list page reads this static title key on enable, so it is set before the page
        // change.
        TestAnswersList.pageTitle = "^testAnswersList";
        ChangePage("TEST LISTA ODPOWIEDZI", AnimationDirection.LEFT);
    }

    public void RepateTest()
    {
        ChangePage("TEST START", AnimationDirection.LEFT);
    }

    public override void BackBtn()
    {
        ReturnBtn();
    }
}

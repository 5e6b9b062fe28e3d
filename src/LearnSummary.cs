/*
 * Shows the lesson result page: correct and wrong counts, then up to five stars that fill one
 * after another to show average progress across all operations. AnimateStars computes the fill
 * targets once, and Update advances it only while the page is loaded. When filling ends, the rest
 * of the page appears, plus a progress message if the score beat the previous one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class AnimateStars
{
    public bool loaded;

    int numberOfStars;
    int currentStar;
    float fillEnd;
    float lastStarFill;
    Image[] stars = new Image[5];
    public double sum;
    public delegate void FillEnd();
    public event FillEnd OnFillEnd;

    /// <summary>
    /// Each operation adds series × 0.2; the mean is rounded to two decimals and scaled by 10, and
    /// every two units fill one star. Series 3 and 5 give (0.6 + 1.0) / 2 = 0.8, so sum is 8: four
    /// full stars and a fifth at 0. A sum of 10 is capped at four full stars plus a last star
    /// filled to 1.
    /// </summary>
    public AnimateStars(Image[] originalStars)
    {
        stars = originalStars;
        loaded = false;
        sum = 0;
        foreach(var op in App.instance.GetAvailableOperations())
        {
            sum += op.series * 0.2;
        }

        // An empty operation list leaves sum at 0 instead of dividing by zero.
        if(sum!=0)
            sum /= App.instance.GetAvailableOperations().Count();

        sum = System.Math.Round(sum, 2);
        sum *= 10;
        foreach (var star in stars)
            star.fillAmount = 0;

        currentStar = 0;
        numberOfStars = (int)(sum / 2);
        if (numberOfStars == stars.Length)
            numberOfStars--;
        lastStarFill = (float) (sum - numberOfStars*2) / 2;

        if (numberOfStars == currentStar)
        {
            fillEnd = lastStarFill;    
        }
        else
        {
            fillEnd = 1;
        }

        loaded = true;
    }

    /// <summary>
    /// Fills the current star by three per second until it reaches its target, snaps it there, then
    /// moves on; after star numberOfStars it stops and raises OnFillEnd once.
    /// </summary>
    public void Animate()
    {
        if(stars[currentStar].fillAmount < fillEnd)
        {
            float anim = 3 * Time.deltaTime;
            stars[currentStar].fillAmount += anim;
        }
        else
        {
            stars[currentStar].fillAmount = fillEnd;
            currentStar++;
            if (currentStar > numberOfStars)
            {
                loaded = false;
                //load stars ended
                if (OnFillEnd != null)
                    OnFillEnd();
            }
            else if (currentStar == numberOfStars)
            {
                fillEnd = lastStarFill;
            }
            else
            {
                fillEnd = 1;
            }
        }
    }

}

public class LearnSummary : Page
{
    public List<Image> starsHolder = new List<Image>();
    public List<GameObject> pageContent = new List<GameObject>();

    public Text correctAnswers, wrongAnswers, pageTitleHolder;

    public GameObject message;
    public Text messageProgress;

    AnimateStars animateStars;

    /// <summary>
    /// Set when the answers list is opened, so that coming back keeps the content visible and shows
    /// no progress message again.
    /// </summary>
    bool hasReturned = false;

    void OnEnable()
    {
        if(!hasReturned)
            foreach (var element in pageContent)
                element.SetActive(false);

        correctAnswers.text = App.instance.GetCorrectAnswers().ToString();
        wrongAnswers.text = App.instance.GetLearnWrongAnswers().ToString();
        animateStars = new AnimateStars(starsHolder.ToArray());
        animateStars.OnFillEnd += LoadStarsEnded;
    }

    protected override void Update()
    {
        base.Update();
        if (animateStars != null && animateStars.loaded && isLoaded)
        {
            animateStars.Animate();
        }
    }

    public void LoadStarsEnded()
    {
        foreach (var element in pageContent)
            element.SetActive(true);
        // sum × 10 is compared with the previous percent, which RepateTest stores from the same
        // value; 80 against a previous 60 shows "+20%".
        if (animateStars.sum* 10> App.instance.GetPreviousPercent() && !hasReturned)
        {
            message.SetActive(true);
            double diff = animateStars.sum * 10 - App.instance.GetPreviousPercent();
            diff = System.Math.Round(diff, 2);
            messageProgress.text = string.Format("+{0}%", diff);
        }
        animateStars.OnFillEnd -= LoadStarsEnded;
    }

    public void ReturnBtn()
    {
        hasReturned = false;
        ChangePage("START", AnimationDirection.RIGHT);
    }

    public void AnswersList()
    {
        hasReturned = true;
        TestAnswersList.pageTitle = "^learnAnswersList";
        ChangePage("TEST LISTA ODPOWIEDZI", AnimationDirection.LEFT);
    }

    public void RepateTest()
    {
        App.instance.CheckProgress();
        App.instance.StartLearn();
        App.instance.CreateRandom();
        App.instance.SetPreviousPercent(animateStars.sum*10);
        hasReturned = false;
        ChangePage("NAUKA", AnimationDirection.LEFT);
    }

    public override void BackBtn()
    {
        hasReturned = false;
        ReturnBtn();
    }

}

/*
 * Main menu page: it shows the title for the current mode, a percentage and stars built by
 * AnimateStars, and a flag for the current language. Its buttons ask the page host to change page
 * through Page.ChangePage, or open share and store links. Star animation runs from Update only
 * once both the stars and the page report loaded. On Android, the back key saves state and sends
 * the app to the background instead of leaving the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using System;
using Honeti;
using UnityEngine.UI;

public class MainMenu : Page
{
    public GameObject multiplicationAppTitle;
    public GameObject divisionAppTitle;
    public Text percent;
    public Image[] stars = new Image[5];
    private AnimateStars animateStars;
    public Image languageImage;
    public System.Collections.Generic.List<FlagDictionary> flags = new System.Collections.Generic.List<FlagDictionary>();
    public Texture2D textureToShare;
    public string bundleId;
    void Start()
    {
        // The handler is subscribed here, and then called once by hand, so the flag is right
        // before any language change happens.
        I18N.OnLanguageChanged += LanguageChanged;
        LanguageChanged(I18N.instance.GetCurrentLanguage());
    }
    // Use this for initialization
    void OnEnable()
    {
        switch (App.instance.GetMode())
        {
            case Mode.DIVISION:
                divisionAppTitle.SetActive(true);
                multiplicationAppTitle.SetActive(false);
                break;
            case Mode.MULTIPLICATION:
                divisionAppTitle.SetActive(false);
                multiplicationAppTitle.SetActive(true);
                break;
        }

        // The stars are rebuilt on every enable, so the percent reflects current progress each
        // time the menu returns; for example, a sum of 7 displays "70%".
        animateStars = new AnimateStars(stars);
        percent.text = string.Format("{0}%", animateStars.sum * 10);
    }

    protected override void Update()
    {
        base.Update();
        if (animateStars != null)
        {
            // Both flags are needed because Animate must wait until the star data and the page
            // transition have each finished loading.
            if (animateStars.loaded && isLoaded)
            {
                animateStars.Animate();
            }
        }
    }

    private void LanguageChanged(LanguageCode newLanguage)
    {
        // Picks the first sprite whose language matches, so every language that can become current
        // needs an entry in flags; otherwise ElementAt(0) throws.
        var flags = this.flags.Where(flag => flag.language.Equals(newLanguage)).Select(flag => flag.flag);

        languageImage.sprite = flags.ElementAt(0);
    }

    public void Settings()
    {
        ChangePage("SETTINGS", AnimationDirection.LEFT);
    }

    public void Languages()
    {
        ChangePage("JĘZYKI", AnimationDirection.LEFT);
    }

    public void Share()
    {
        new NativeShare().SetText("https://play.google.com/store/apps/details?id=" + bundleId).Share();
    }

    public void Tables()
    {
        ChangePage("Tablice", AnimationDirection.LEFT);
    }

    public void Learn()
    {
        App.instance.CheckProgress();
        App.instance.StartLearn();
        App.instance.CreateRandom();
        // The percent is stored before the page change so the learn page can compare it against
        // the new score later.
        App.instance.SetPreviousPercent(animateStars.sum * 10f);

        ChangePage("NAUKA", AnimationDirection.LEFT);
    }

    public void BeginTest()
    {
        ChangePage("TEST START", AnimationDirection.LEFT);
    }

    public void WebLink()
    {
        Application.OpenURL("https://www.appstudio.example/");
    }

    public void AppInfo()
    {
        ChangePage("APPINFO", AnimationDirection.LEFT);
    }

    /// <summary>
    /// Pairs with OptionUp: the button sinks 15 units and its shadow flattens, and the release
    /// moves it back, so an unmatched call leaves it offset.
    /// </summary>
    public void OptionDown(RectTransform clickedOption)
    {
        var pos = clickedOption.anchoredPosition;
        var shadow = clickedOption.GetComponent<Shadow>();
        var effectDistance = shadow.effectDistance;

        effectDistance.y = 0;
        shadow.effectDistance = effectDistance;

        pos.y -= 15;
        clickedOption.anchoredPosition = pos;
    }

    public void OptionUp(RectTransform releasedOption)
    {
        var pos = releasedOption.anchoredPosition;
        var shadow = releasedOption.GetComponent<Shadow>();
        var effectDistance = shadow.effectDistance;

        effectDistance.y = -15;
        shadow.effectDistance = effectDistance;

        pos.y += 15;
        releasedOption.anchoredPosition = pos;
    }

    public void Rate()
    {
        Application.OpenURL("market://details?id=" + bundleId);
    }

    public override void BackBtn()
    {
        App.instance.SaveJson();
        App.instance.SetAddsState(true);
        // Settings.LoadSettings reads this flag on its next open to switch ads back on and clear
        // the ads-off toggle.
        App.instance.wasRestarted = true;
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        // Moves the Android task to the background rather than ending the process, so the app
        // resumes in the same state.
        activity.Call<bool>("moveTaskToBack", true);
    }
}

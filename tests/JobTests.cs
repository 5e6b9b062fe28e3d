/*
 * Each test drives the app with the text commands run by SceneTest, such as tap, type, back and
 * wait. It then checks the screen text the host returns, the device calls printed to the console,
 * App's getters and the files in the data folder. Several tests first set App state directly, such
 * as an operation's series, the session or the answer rows, so the commands start from a known
 * case. All tests share the static App.instance, which is why SceneTest turns off parallel runs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each of the app's jobs, run through the example's scene and commands.
/// </summary>
public class JobTests : SceneTest
{
    [Fact]
    public void StartShowsTheMenuWithModeProgressAndFlag()
    {
        // The host's first screen is the start menu; the fresh profile shows multiplication mode,
        // 0% progress and the English flag.
        var screen = host.Screen();
        Assert.StartsWith("== START == banner shown", screen);
        Assert.Contains("multiplicationAppTitle: Multiplication tables", screen);
        Assert.DoesNotContain("divisionAppTitle", screen);
        Assert.Contains("percent: 0%", screen);
        Assert.Contains("languageImage: (flag EN)", screen);
    }

    [Fact]
    public void PagesSlideAndTheBackKeyGoesBack()
    {
        // Screen.width is fixed at 1080, so the start page is expected at 540 when shown and at
        // -540 once the next page has slid in.
        var startPage = App.transform.parent.GetComponent<GUIManager>().startPage;
        Assert.StartsWith("== Tablice ==", Run("tap Tables"));
        Assert.Equal(-Screen.width / 2, startPage.transform.position.x);
        Assert.StartsWith("== START ==", Run("back"));
        Assert.Equal(Screen.width / 2, startPage.transform.position.x);
    }

    [Fact]
    public void SettingsAreCheckedAndSaved()
    {
        Run("tap Settings");
        // 150 is refused and the field keeps 100; typing with no value leaves the last accepted
        // 60.
        Assert.Contains("productToInput: [100]", Run("type productToInput 150"));
        Run("type productToInput 60");
        Assert.Contains("productToInput: [60]", Run("type productToInput"));
        Run("type productFromInput 70");
        // From 70 to 60 is an empty range, so ReturnBtn stays on the settings page and shows a
        // warning.
        var screen = Run("tap ReturnBtn");
        Assert.StartsWith("== SETTINGS ==", screen);
        Assert.Contains("warningText: No product of the chosen numbers lies in the range.", screen);
        Run("tap SetActive");
        Run("type productFromInput 58");
        // A range of 58 to 60 is not empty but still gives the second warning, about too few
        // numbers.
        Assert.Contains("warningText: Choose at least 4 numbers", Run("tap ReturnBtn"));
        Run("tap SetActive");
        Run("type productFromInput 50");
        Run("tap ChangeMode0");
        Run("tap firstFactor10");
        Run("type timeForAnswerInput 20");
        Run("type percentToWrittenLearn 35%");
        Run("tap testWrittenAnswers");
        screen = Run("tap ReturnBtn");
        Assert.Contains("divisionAppTitle: Division tables", screen);
        Assert.Equal((Mode.DIVISION, 50, 60, 20f, 35, true), (App.GetMode(), App.GetProductFrom(), App.GetProductTo(), App.GetTimeForAnswer(), App.GetLearnWrittenPercent(), App.GetTestWriteAnswer()));
        // Tapping firstFactor10 removes 10 from the default 1 to 10, leaving 1 to 9.
        Assert.Equal(Enumerable.Range(1, 9), App.GetFirstFactorNumbers());
        Assert.True(File.Exists(Path.Combine(data, "settings.json")));
    }

    [Fact]
    public void ResetProgressAsksFirst()
    {
        // Series and session are raised first so that the reset can be seen to clear both.
        App.GetCurrentUserProfile().division[7].series = 3;
        App.IncreaseSession();
        Run("tap Settings");
        var screen = Run("tap ResetProgress");
        Assert.Contains(Lines("question: Reset all progress?", "[YesBtn] Reset", "[NoBtn] Keep"), screen);
        // Once YesBtn is tapped, the dialog's buttons are gone from the screen.
        Assert.DoesNotContain("YesBtn", Run("tap YesBtn"));
        Assert.Equal(0, App.GetCurrentUserProfile().division[7].series);
        Assert.Equal(1, App.GetSession());
    }

    [Fact]
    public void AdsTurnOffAndBackOnTheMenuSendsTheAppAway()
    {
        Run("tap Settings");
        Assert.Contains("banner hidden", Run("tap turnAdsOff"));
        Assert.StartsWith("== START == banner hidden", Run("tap ReturnBtn"));
        // AndroidJavaObject.Call joins its arguments with string.Join, so a true argument prints
        // as True.
        Assert.Contains("Android: moveTaskToBack(True)", Printed("back"));
        Assert.StartsWith("== START == banner shown", host.Screen());
        Assert.True(File.Exists(Path.Combine(data, "profile.json")));
        // The checkbox is unticked again, so ads are expected back on after the app was sent away.
        Assert.Contains("[ ] [turnAdsOff]", Run("tap Settings"));
    }

    [Fact]
    public void LanguagesMoveTheCheckmarkAndTranslate()
    {
        Assert.Contains("[ChangeLanguageEN] EN (checkmark)", Run("tap Languages"));
        var screen = Run("tap ChangeLanguagePL");
        Assert.Contains("[ChangeLanguagePL] PL (checkmark)", screen);
        // EN followed directly by a line break means the checkmark has left EN.
        Assert.Contains("[ChangeLanguageEN] EN" + System.Environment.NewLine, screen);
        Assert.Contains("languageImage: (flag PL)", Run("back"));
        Assert.Contains("pageTitle: Lekcja", Run("tap Learn"));
    }

    [Fact]
    public void TablesShowTwelveEquationsWithStars()
    {
        // In the assertions below, index 2 shows as 3 x 2 and index 4 as 3 x 4, each with five
        // stars. For example, series 2 gives two full stars and three empty ones.
        var threes = App.GetCurrentUserProfile().multiplication.Where(o => o.firstFactor == 3).ToList();
        threes[2].series = 5;
        threes[4].series = 2;
        Assert.Contains("equation: 1 x 11 = 11", Run("tap Tables"));
        var screen = Run("tap ChangeNumber3");
        Assert.Contains(Lines("equation: 3 x 2 = 6", "star: (star full) (x5)"), screen);
        Assert.Contains(Lines("equation: 3 x 4 = 12", "star: (star full) (x2)", "star: (star empty) (x3)"), screen);
        Assert.Contains(Lines("equation: 3 x 11 = 33", "[ReturnBtn] Back"), screen);
    }

    [Fact]
    public void LearnRetriesWrongAnswersAndEndsInTheSummary()
    {
        var screen = Run("tap Learn");
        Assert.Contains("questionCounter: 1 / 10", screen);
        var first = App.GetCurrentOperation();
        screen = TapAnswer(false);
        Assert.Contains("<wrongAnswer>", screen);
        Assert.Contains("questionCounter: 1 / 10", screen);
        // Taps the wrong button a second time. The button's name is the text between '[' and ']'
        // at the start of the line marked <wrongAnswer>. The count staying at 1 shows that a
        // repeated press is not counted.
        Run("tap " + screen.Split('\n').First(line => line.Contains("<wrongAnswer>")).Split(']')[0].TrimStart('['));
        Assert.Equal(1, App.GetLearnWrongAnswers());
        // The wrong tap left the counter at 1 / 10, so ten right taps end the lesson. The first
        // question still counts as wrong, giving 9 right and 1 wrong, and its series stays 0. The
        // nine other operations each gain one, for a total of 9.
        for (int question = 1; question <= 10; question++)
            screen = TapAnswer(true);
        Assert.StartsWith("== NAUKA WYNIK ==", screen);
        Assert.Equal((9, 1, 0), (App.GetCorrectAnswers(), App.GetLearnWrongAnswers(), first.series));
        Assert.Equal(9, App.GetAvailableOperations().Sum(o => o.series));
    }

    [Fact]
    public void LearnSummaryShowsCountsGainAndWaysOn()
    {
        Run("tap Learn");
        TapAnswer(false);
        string screen = null;
        for (int question = 1; question <= 10; question++)
            screen = TapAnswer(true);
        Assert.Contains(Lines("messageProgress: +2%", "correctAnswers: 9", "wrongAnswers: 1"), screen);
        Assert.Contains("star: (star 0.10)", screen);
        Assert.Contains("pageTitle: Lesson answers", Run("tap AnswersList"));
        Assert.StartsWith("== NAUKA WYNIK ==", Run("back"));
        // The repeat starts a new lesson at once, with the session raised to 2.
        screen = Run("tap RepateTest");
        Assert.Contains(Lines("sessionNumber: 2", "questionCounter: 1 / 10"), screen);
        Assert.StartsWith("== START ==", Run("back"));
    }

    [Fact]
    public void TestIsTimedAndCanBeQuitOrGoneOn()
    {
        Run("tap BeginTest");
        Assert.Contains("questionNumber: 1 / 10", Run("tap TestQuestion"));
        var gui = App.transform.parent.GetComponent<GUIManager>();
        // The y position of the first answer button on the TEST page, used to check that a wrong
        // tap does not move the answers.
        float AnswerHeight() => gui.FindPage("TEST").GetComponent<Test>().availabeAnswers[0].transform.position.y;
        var height = AnswerHeight();
        TapAnswer(false);
        Assert.Equal(height, AnswerHeight());
        // Question 2 is left unanswered. After a wait of 16 the test expects question 3, so that
        // question counts as the second wrong answer asserted below.
        Assert.Contains("questionNumber: 3 / 10", Run("wait 16"));
        var screen = Run("tap ReturnBtn");
        Assert.Contains(Lines("question: Do you want to stop the test?", "[YesBtn] Stop", "[NoBtn] Continue"), screen);
        // This wait runs while the stop dialog is open, yet after No the test is still on question
        // 3.
        Run("wait 16");
        Assert.Contains("questionNumber: 3 / 10", Run("tap NoBtn"));
        // Eight right taps for questions 3 to 10 give 8 right and 2 wrong.
        for (int question = 3; question <= 10; question++)
            screen = TapAnswer(true);
        Assert.StartsWith("== TEST WYNIK ==", screen);
        Assert.Equal((8, 2), (App.GetCorrectAnswers(), App.GetLearnWrongAnswers()));
        Run("tap RepateTest");
        Run("tap TestQuestion");
        Run("tap ReturnBtn");
        Assert.StartsWith("== START ==", Run("tap YesBtn"));
    }

    [Fact]
    public void TestSummaryShowsFullAndHalfStars()
    {
        // With written answers on, the test page shows the keyboard's OK button instead of answer
        // buttons.
        App.SetTestWrittenAnswers(true);
        Run("tap BeginTest");
        Assert.Contains("[OnAccept] OK", Run("tap TestQuestion"));
        // RightAnswer() + 1 is always wrong, so questions 1 to 3 are wrong and the other seven are
        // right.
        for (int question = 1; question <= 3; question++)
            TypeAnswer(RightAnswer() + 1);
        string screen = null;
        for (int question = 4; question <= 10; question++)
            screen = TypeAnswer(RightAnswer());
        Assert.Contains(Lines("star: (star full) (x3)", "star: (star half)", "star: (star empty)", "correctAnswers: 7", "wrongAnswers: 3"), screen);
        // Unlike the lesson summary, repeating from the test summary goes back to the test's start
        // page.
        Assert.StartsWith("== TEST START ==", Run("tap RepateTest"));
    }

    [Fact]
    public void AnswersListShowsRowsAndScrollsFromElevenRows()
    {
        Run("tap BeginTest");
        Run("tap TestQuestion");
        TapAnswer(false);
        for (int question = 2; question <= 10; question++)
            TapAnswer(true);
        var screen = Run("tap AnswersList");
        Assert.Contains("pageTitle: Test answers", screen);
        // Ten rows give one wrong row, nine right rows and nine separators, one between each pair
        // of rows.
        Assert.Single(screen.Split('\n'), line => line.StartsWith("wrongAnswerEntry(Clone): "));
        Assert.Equal(9, screen.Split('\n').Count(line => line.StartsWith("correctAnswerEntry(Clone): ")));
        Assert.Equal(9, screen.Split('\n').Count(line => line == "separator(Clone): (separator)"));
        Assert.DoesNotContain("scrollbar", screen);
        Run("back");
        // An eleventh row is added straight to the list, and this brings up the scrollbar.
        App.GetAnswersList().Add(new Answer { answerText = "2 x 2 = 4", isCorrect = true });
        Assert.Contains("scrollbar: (scrollbar)", Run("tap AnswersList"));
        Assert.StartsWith("== TEST WYNIK ==", Run("tap ReturnBtn"));
    }

    [Fact]
    public void ShareRateWebLinkAndAppInfo()
    {
        // Printed captures the console, where OpenURL and the device's share call write their
        // output.
        var printed = Printed("tap Share", "tap Rate", "tap WebLink");
        Assert.Contains("Share: https://play.google.com/store/apps/details?id=com.example.tables", printed);
        Assert.Contains("OpenURL: market://details?id=com.example.tables", printed);
        Assert.Contains("OpenURL: https://www.appstudio.example/", printed);
        Assert.StartsWith("== APPINFO ==", Run("tap AppInfo"));
        Assert.StartsWith("== START ==", Run("tap ReturnBtn"));
    }

    [Fact]
    public void ProgressAndSettingsSurviveARestart()
    {
        Run("tap Settings");
        Run("type timeForAnswerInput 25");
        Run("tap ReturnBtn");
        SetSeries(1);
        App.IncreaseSession();
        // Going back on the menu is the same step after which the ads test finds profile.json.
        Run("back");
        host.Dispose();
        // A new host on the same data folder reads the saved files. It should show 20% with every
        // series at 1, the typed time of 25, and session 2 after the one IncreaseSession.
        host = new Host(data);
        Assert.Contains("percent: 20%", host.Screen());
        Assert.Equal((25f, 2), (App.GetTimeForAnswer(), App.GetSession()));
    }
}

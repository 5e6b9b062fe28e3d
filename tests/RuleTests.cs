/*
 * Calls App's methods directly, or through the host for page behaviour, and checks how answers are
 * scored, which operations are offered and the values the settings fields accept. Each test starts
 * from a fresh profile in its own folder.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The rules that the jobs rest on: App's checks, answers and filtering, the switch to typed
/// answers, the stars, and the settings' field rules.
/// </summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void LearnChecksCountAStreakAndNoRepeatedPress()
    {
        // These calls set up one learn question without the page: start, seed the random source,
        // then make the question.
        App.StartLearn();
        App.CreateRandom();
        App.CreateQuestion(true);
        var operation = App.GetCurrentOperation();
        // A series of 3 makes it visible that the wrong answer resets it to 0.
        operation.series = 3;
        App.CreateAnswers(4);
        int wrong = App.GetAvailableAnswers().FindIndex(a => a != RightAnswer());
        Assert.False(App.CheckAnswer(wrong, true, true));
        // A second press on the same wrong index adds nothing: every count is still 1.
        Assert.False(App.CheckAnswer(wrong, false, false));
        Assert.Equal((1, 1, 1, 0), (App.GetLearnWrongAnswers(), operation.wrongAnswers, operation.allAnswers, operation.series));
        // The right answer moves the counter to 1, but the question is not counted as correct, and
        // the list records it as wrong.
        Assert.True(App.CheckAnswer(App.GetAvailableAnswers().IndexOf(RightAnswer()), true, true));
        Assert.Equal((1, 0, 0), (App.GetQuestionsCounter(), App.GetCorrectAnswers(), operation.series));
        Assert.False(App.GetAnswersList().Single().isCorrect);

        App.CreateQuestion(true);
        var next = App.GetCurrentOperation();
        next.series = 4;
        Assert.True(App.CheckLearnWrittenAnswer(RightAnswer()));
        // Two right typed answers move the counter from 1 to 3, while next's series rises only
        // from 4 to 5.
        Assert.True(App.CheckLearnWrittenAnswer(RightAnswer()));
        Assert.Equal((5, 3), (next.series, App.GetQuestionsCounter()));
        Assert.Equal(App.GetFirstFactor() + " x " + App.GetSecondFactor() + " = " + App.GetProduct(), App.GetAnswersList().Last().answerText);
    }

    [Fact]
    public void LearnPassesOverLearnedOperations()
    {
        // All operations but one are at series 5, and all five questions pick that one at 4.
        SetSeries(5);
        var left = App.GetAvailableOperations()[7];
        left.series = 4;
        App.CreateRandom();
        for (int question = 0; question < 5; question++)
        {
            App.CreateQuestion(true);
            Assert.Same(left, App.GetCurrentOperation());
        }
    }

    [Fact]
    public void AnswersAreDistinctHoldTheRightOneAndComeFromTheModesPool()
    {
        App.SetProductRangeFrom(10);
        App.SetProductRangeTo(20);
        App.FilterAvailabeOperations();
        // A range of 10 to 20 gives Enumerable.Range(10, 11), so every answer must lie from 10 to
        // 20.
        AssertAnswers(Enumerable.Range(10, 11));
        App.SetMode(Mode.DIVISION);
        App.SetFirstFactorNumbers(new List<int> { 2, 3, 5, 7 });
        App.FilterAvailabeOperations();
        AssertAnswers(new[] { 2, 3, 5, 7 });
    }

    /// <summary>
    /// For 20 questions, checks that there are four distinct answers, that the right one is among
    /// them and that all come from the pool.
    /// </summary>
    static void AssertAnswers(IEnumerable<int> pool)
    {
        App.CreateRandom();
        for (int question = 0; question < 20; question++)
        {
            App.CreateQuestion();
            App.CreateAnswers(4);
            var answers = App.GetAvailableAnswers();
            Assert.Equal(4, answers.Distinct().Count());
            Assert.Contains(RightAnswer(), answers);
            Assert.All(answers, answer => Assert.Contains(answer, pool));
        }
    }

    [Fact]
    public void AvailableOperationsFollowFactorsRangeAndMode()
    {
        // With 2 and 3 times 4 and products up to 10, only 2 x 4 = 8 is kept, because 3 x 4 = 12
        // is over the limit.
        App.SetFirstFactorNumbers(new List<int> { 2, 3 });
        App.SetSecondFactorNumbers(new List<int> { 4 });
        App.SetProductRangeTo(10);
        App.FilterAvailabeOperations();
        Assert.Equal((2, 4), App.GetAvailableOperations().Select(o => (o.firstFactor, o.secondFactor)).Single());
        App.SetMode(Mode.DIVISION);
        App.FilterAvailabeOperations();
        // Division keeps the same pair, as the very object from the profile's division list.
        Assert.Same(App.GetCurrentUserProfile().division.Single(o => o.firstFactor == 2 && o.secondFactor == 4), App.GetAvailableOperations().Single());
    }

    [Fact]
    public void LearnIsTypedOnceProgressReachesThePercent()
    {
        // With every series at 1, one operation at 0 keeps typed answers off; raising it to 1
        // turns them on.
        SetSeries(1);
        App.GetAvailableOperations()[0].series = 0;
        App.CheckProgress();
        Assert.False(App.GetLearnWrittenAnswer());
        App.GetAvailableOperations()[0].series = 1;
        var screen = Run("tap Learn");
        Assert.Contains("[OnAccept] OK", screen);
        Assert.DoesNotContain("[Answer0]", screen);
        // After typing 1234, one backspace leaves 12, so the field took only 123.
        foreach (var digit in "1234")
            Run("tap OnNumberClicked" + digit);
        Assert.Contains("answerText: 12" + System.Environment.NewLine, Run("tap OnBackspace"));
        // Two more backspaces empty the field before a whole answer is typed.
        Run("tap OnBackspace");
        Run("tap OnBackspace");
        TypeAnswer(RightAnswer() + 1);
        Assert.Equal(1, App.GetLearnWrongAnswers());
        // After the wrong answer is accepted, the field starts empty, so 5 stands alone.
        Assert.Contains("answerText: 5" + System.Environment.NewLine, Run("tap OnNumberClicked5"));
        Run("tap OnBackspace");
        Assert.Contains("questionCounter: 2 / 10", TypeAnswer(RightAnswer()));

        // A value refused before the page is left is taken on the next visit, where it is right.
        SetSeries(5);
        var (first, second) = (App.GetAvailableOperations()[0], App.GetAvailableOperations()[1]);
        first.series = 1;
        Run("tap ReturnBtn");
        Run("tap Learn");
        TypeAnswer(second.firstFactor * second.secondFactor);
        (first.series, second.series) = (5, 1);
        Run("tap ReturnBtn");
        Run("tap Learn");
        Assert.Contains("questionCounter: 2 / 10", TypeAnswer(RightAnswer()));
    }

    [Fact]
    public void MenuStarsFillToTheProgress()
    {
        SetSeries(5);
        Run("tap Settings");
        var screen = Run("tap ReturnBtn");
        Assert.Contains(Lines("percent: 100%", "star: (star) (x5)"), screen);
        SetSeries(0);
        // Half the operations at 5 and the rest at 0 give 50%. On five stars this is 2.5: two full
        // stars, one at 0.50 and two at 0.00.
        App.GetAvailableOperations().Take(50).ToList().ForEach(o => o.series = 5);
        Run("tap Settings");
        screen = Run("tap ReturnBtn");
        Assert.Contains(Lines("percent: 50%", "star: (star) (x2)", "star: (star 0.50)", "star: (star 0.00) (x2)"), screen);
    }

    [Fact]
    public void SettingsFieldsFollowTheirRules()
    {
        Run("tap Settings");
        // 12.5 is kept, 0 is refused and the 12.5 stays, and text that is not a number falls back
        // to 15.
        Assert.Contains("timeForAnswerInput: [12.5]", Run("type timeForAnswerInput 12.5"));
        Assert.Contains("timeForAnswerInput: [12.5]", Run("type timeForAnswerInput 0"));
        Assert.Contains("timeForAnswerInput: [15]", Run("type timeForAnswerInput soon"));
        Assert.Contains("percentToWrittenLearn: [35%]", Run("type percentToWrittenLearn 35%"));
        // 80 shows as 50%, -5 as 0%, and text that is not a number as 20%.
        Assert.Contains("percentToWrittenLearn: [50%]", Run("type percentToWrittenLearn 80"));
        Assert.Contains("percentToWrittenLearn: [0%]", Run("type percentToWrittenLearn -5"));
        Assert.Contains("percentToWrittenLearn: [20%]", Run("type percentToWrittenLearn some"));
        // Tapping firstFactor3 twice turns the number off and on again, so 1 to 10 are all still
        // chosen.
        Run("tap firstFactor3");
        Run("tap firstFactor3");
        Run("tap ReturnBtn");
        Assert.Equal(Enumerable.Range(1, 10), App.GetFirstFactorNumbers());
    }
}

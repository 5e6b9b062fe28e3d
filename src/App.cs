using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The user's settings, saved with the profile.
/// </summary>
[Serializable]
public class AppSettings
{
    public Mode mode = Mode.MULTIPLICATION;
    public int productFrom = 1;
    public int productTo = 100;
    public List<int> firstFactorNumbers = Enumerable.Range(1, 10).ToList();
    public List<int> secondFactorNumbers = Enumerable.Range(1, 10).ToList();
    public float timeForAnswer = 15;
    public bool testWrittenAnswers = false;
    public int learnWrittenPercent = 20;
}

/// <summary>
/// The app's model, one in the scene: settings, the profile of operations, the current round of
/// questions, the test timer, results and saving.
/// </summary>
public class App : MonoBehaviour
{
    public static App instance;

    public delegate void AddStateHandler(bool addState);
    public event AddStateHandler OnAddStateChanged;
    public delegate void TimeHandler();
    public event TimeHandler TimeChanged;
    public event TimeHandler TimeEnded;

    /// <summary>
    /// Set when the main menu sent the app to the background; not saved.
    /// </summary>
    public bool wasRestarted;

    private AppSettings settings;
    private UserProfile profile;
    private List<OperationData> availableOperations = new List<OperationData>();
    private List<OperationData> questions = new List<OperationData>();
    private int questionIndex;
    private OperationData currentOperation;
    private List<int> availableAnswers = new List<int>();
    private List<Answer> answersList = new List<Answer>();
    private int questionsCounter, correctAnswers, wrongAnswers;
    private bool answeredWrong, learnWrittenAnswer, addsState = true;
    private double previousPercent;
    private float timeLeft;
    private bool timerRunning, changeTime = true;
    private System.Random random = new System.Random();

    private static string SettingsFile { get { return Path.Combine(Application.persistentDataPath, "settings.json"); } }
    private static string ProfileFile { get { return Path.Combine(Application.persistentDataPath, "profile.json"); } }

    void Awake()
    {
        instance = this;
        settings = Load<AppSettings>(SettingsFile) ?? new AppSettings();
        profile = Load<UserProfile>(ProfileFile) ?? new UserProfile();
        FilterAvailabeOperations();
    }

    private static T Load<T>(string path) where T : class
    {
        return File.Exists(path) ? JsonUtility.FromJson<T>(File.ReadAllText(path)) : null;
    }

    public void SaveJson()
    {
        File.WriteAllText(ProfileFile, JsonUtility.ToJson(profile));
    }

    public void Save()
    {
        File.WriteAllText(SettingsFile, JsonUtility.ToJson(settings));
        SaveJson();
    }

    public UserProfile GetCurrentUserProfile() { return profile; }

    public Mode GetMode() { return settings.mode; }
    public void SetMode(Mode mode) { settings.mode = mode; }
    public int GetProductFrom() { return settings.productFrom; }
    public int GetProductTo() { return settings.productTo; }
    public void SetProductRangeFrom(int productFrom) { settings.productFrom = productFrom; }
    public void SetProductRangeTo(int productTo) { settings.productTo = productTo; }
    public List<int> GetFirstFactorNumbers() { return settings.firstFactorNumbers; }
    public void SetFirstFactorNumbers(List<int> numbers) { settings.firstFactorNumbers = new List<int>(numbers); }
    public List<int> GetSecondFactorNumbers() { return settings.secondFactorNumbers; }
    public void SetSecondFactorNumbers(List<int> numbers) { settings.secondFactorNumbers = new List<int>(numbers); }
    public float GetTimeForAnswer() { return settings.timeForAnswer; }
    public void SetTime(double time) { settings.timeForAnswer = (float)time; }
    public bool GetTestWriteAnswer() { return settings.testWrittenAnswers; }
    public void SetTestWrittenAnswers(bool testWrittenAnswers) { settings.testWrittenAnswers = testWrittenAnswers; }
    public int GetLearnWrittenPercent() { return settings.learnWrittenPercent; }
    public void SetWrittenLearnPercent(int percent) { settings.learnWrittenPercent = percent; }
    public bool GetLearnWrittenAnswer() { return learnWrittenAnswer; }
    public int GetNumberOfTestAnswers() { return 4; }
    public int GetNumberOfQuestions() { return 10; }
    public int GetNumberOfLearnQuestions() { return 10; }

    public bool GetAddsState() { return addsState; }

    public void SetAddsState(bool addsState)
    {
        this.addsState = addsState;
        if (OnAddStateChanged != null)
            OnAddStateChanged(addsState);
    }

    /// <summary>
    /// Keeps the current mode's operations whose factors are among the chosen numbers and whose
    /// product lies in the range.
    /// </summary>
    public void FilterAvailabeOperations()
    {
        var operations = settings.mode == Mode.DIVISION ? profile.division : profile.multiplication;
        availableOperations = operations.Where(o => settings.firstFactorNumbers.Contains(o.firstFactor)
            && settings.secondFactorNumbers.Contains(o.secondFactor)
            && o.firstFactor * o.secondFactor >= settings.productFrom
            && o.firstFactor * o.secondFactor <= settings.productTo).ToList();
    }

    public List<OperationData> GetAvailableOperations() { return availableOperations; }

    /// <summary>
    /// Typed answers in learning once the progress (mean of series * 20) reaches the set percent.
    /// </summary>
    public void CheckProgress()
    {
        double progress = availableOperations.Count == 0 ? 0 : availableOperations.Average(o => o.series * 20.0);
        learnWrittenAnswer = progress >= settings.learnWrittenPercent;
    }

    public void StartLearn() { StartRound(); }
    public void StartTest() { StartRound(); }

    private void StartRound()
    {
        questionsCounter = 0;
        correctAnswers = 0;
        wrongAnswers = 0;
        answersList = new List<Answer>();
    }

    public void CreateRandom()
    {
        questions = availableOperations.OrderBy(o => random.Next()).ToList();
        questionIndex = 0;
    }

    /// <summary>
    /// Takes the next operation of the queue; in learning, operations already at series 5 are
    /// passed over while one below 5 is left.
    /// </summary>
    public void CreateQuestion(bool learn = false)
    {
        bool skipLearned = learn && availableOperations.Any(o => o.series < 5);
        do
        {
            if (questionIndex >= questions.Count)
                CreateRandom();
            if (questions.Count == 0)
                return;
            currentOperation = questions[questionIndex++];
        } while (skipLearned && currentOperation.series >= 5);
        answeredWrong = false;
    }

    public OperationData GetCurrentOperation() { return currentOperation; }
    public int GetFirstFactor() { return currentOperation.firstFactor; }
    public int GetSecondFactor() { return currentOperation.secondFactor; }
    public int GetProduct() { return currentOperation.firstFactor * currentOperation.secondFactor; }

    private int GetRightAnswer()
    {
        return settings.mode == Mode.DIVISION ? GetFirstFactor() : GetProduct();
    }

    /// <summary>
    /// The right answer and others from the product range (multiplication) or the first factor
    /// numbers (division), all different, in random order.
    /// </summary>
    public void CreateAnswers(int numberOfAnswers)
    {
        int rightAnswer = GetRightAnswer();
        var pool = settings.mode == Mode.DIVISION ? settings.firstFactorNumbers
            : Enumerable.Range(settings.productFrom, settings.productTo - settings.productFrom + 1);
        availableAnswers = pool.Where(a => a != rightAnswer).Distinct().OrderBy(a => random.Next())
            .Take(numberOfAnswers - 1).Append(rightAnswer).OrderBy(a => random.Next()).ToList();
    }

    public List<int> GetAvailableAnswers() { return availableAnswers; }

    public string GetLearnAnswer()
    {
        if (settings.mode == Mode.DIVISION)
            return string.Format("{0} : {1} = {2}", GetProduct(), GetSecondFactor(), GetFirstFactor());
        return string.Format("{0} x {1} = {2}", GetFirstFactor(), GetSecondFactor(), GetProduct());
    }

    /// <summary>
    /// The flags are false for a repeated press of a button already shown wrong, which counts
    /// nothing again.
    /// </summary>
    public bool CheckAnswer(int index, bool countAnswer, bool resetSeries)
    {
        return CheckLearn(availableAnswers[index] == GetRightAnswer(), countAnswer, resetSeries);
    }

    public bool CheckLearnWrittenAnswer(int answer)
    {
        return CheckLearn(answer == GetRightAnswer(), true, true);
    }

    /// <summary>
    /// A right answer ends the question and, when nothing was wrong before, adds to the series; a
    /// wrong one starts the series again.
    /// </summary>
    private bool CheckLearn(bool right, bool countAnswer, bool resetSeries)
    {
        if (right)
        {
            questionsCounter++;
            if (!answeredWrong)
            {
                correctAnswers++;
                currentOperation.series = Math.Min(currentOperation.series + 1, 5);
            }
            currentOperation.allAnswers++;
            answersList.Add(new Answer { answerText = GetLearnAnswer(), isCorrect = !answeredWrong });
            return true;
        }
        if (countAnswer)
        {
            wrongAnswers++;
            currentOperation.allAnswers++;
            currentOperation.wrongAnswers++;
        }
        if (resetSeries)
            currentOperation.series = 0;
        answeredWrong = true;
        return false;
    }

    public void CheckTestAnswer(int index)
    {
        CheckTestWrittenAnswer(availableAnswers[index]);
    }

    /// <summary>
    /// -1 is no answer, so it counts as wrong; the series is left as it is.
    /// </summary>
    public void CheckTestWrittenAnswer(int answer)
    {
        bool right = answer == GetRightAnswer();
        StopTimer();
        questionsCounter++;
        currentOperation.allAnswers++;
        if (right)
        {
            correctAnswers++;
        }
        else
        {
            wrongAnswers++;
            currentOperation.wrongAnswers++;
        }
        answersList.Add(new Answer { answerText = GetLearnAnswer(), isCorrect = right });
    }

    public void ResetTimer()
    {
        timeLeft = settings.timeForAnswer;
        timerRunning = true;
    }

    public void StopTimer() { timerRunning = false; }
    public void SetChangeTime(bool changeTime) { this.changeTime = changeTime; }
    public float GetTimeLeft() { return timeLeft; }

    /// <summary>
    /// When the time runs out the question counts as a wrong test answer.
    /// </summary>
    void Update()
    {
        if (!timerRunning || !changeTime)
            return;
        timeLeft = Math.Max(timeLeft - Time.deltaTime, 0);
        if (TimeChanged != null)
            TimeChanged();
        if (timeLeft <= 0)
        {
            CheckTestWrittenAnswer(-1);
            if (TimeEnded != null)
                TimeEnded();
        }
    }

    public int GetQuestionsCounter() { return questionsCounter; }
    public int GetCorrectAnswers() { return correctAnswers; }
    public int GetLearnWrongAnswers() { return wrongAnswers; }
    public List<Answer> GetAnswersList() { return answersList; }

    /// <summary>
    /// Five stars for all questions right; a rest of at least half a star gives a half star.
    /// </summary>
    public void GetStarsQuantity(out float fullStars, out float halfStar)
    {
        float score = correctAnswers * 5f / GetNumberOfQuestions();
        fullStars = (float)Math.Floor(score);
        halfStar = score - fullStars >= 0.5f ? 1 : 0;
    }

    /// <summary>
    /// Half stars: 10 percent each.
    /// </summary>
    public int GetProgressStars(int percent) { return percent / 10; }

    public int GetSession() { return profile.sessions + 1; }
    public void IncreaseSession() { profile.sessions++; }
    public void ResetSessions() { profile.sessions = 0; }
    public void SetPreviousPercent(double percent) { previousPercent = percent; }
    public double GetPreviousPercent() { return previousPercent; }
}

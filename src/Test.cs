/*
 * Runs one question of a timed multiplication or division test, then moves on to the next
 * question, the result page or the start page. On each enable it resets the answer guard and asks
 * App for a new question. Depending on App's write-answer setting, it then either shows a keypad
 * wired to a WrittenOperation or fills the multiple-choice buttons. It subscribes to App's
 * TimeChanged and TimeEnded events to drive the countdown slider, and every exit path (an answer,
 * a timeout or a confirmed quit) detaches them. The file also declares the slide direction that
 * page changes take.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Honeti;

public enum AnimationDirection {LEFT, RIGHT}

public class Test : Page
{
    /// <summary>
    /// Buttons are matched to answers by position, so the list needs at least as many entries as
    /// App.GetNumberOfTestAnswers returns.
    /// </summary>
    [Header("Loacal variables")]
    public List<Button> availabeAnswers = new List<Button>();
    /// <summary>
    /// Only the element at index 2 is instantiated, in both modes, so the list needs at least three
    /// entries.
    /// </summary>
    public List<Operation> operations = new List<Operation>();
    /// <summary>
    /// Tekstowy element tytułu strony
    /// </summary>
    public Text pageTitle;
    public I18NText nText;

    public Slider timer; //pasek postępu celowy

    public Text questionNumber;
    public Transform questionHolder;

    public Keyboard keybordPanel;
    public Transform answersPanel;

    public TestQuitWarning testQuitWarning;

    public WrittenOperation writtenOperation;

    /// <summary>
    /// Set by CreateQuestionWritten and read by AcceptAnswer when the keypad's accept key is
    /// pressed.
    /// </summary>
    private WrittenOperation _instantiatedOperation;

    /// <summary>
    /// Lets only the first answer on this page count; OnEnable clears it for the next question.
    /// </summary>
    private bool wasAnswered = false;

    // Serialized, so a page cloned for the next question still releases a button held down.
    [SerializeField]
    private List<Button> _pressed = new List<Button>();

    /// <summary>
    /// Event wywoływany podczas aktywowania strony
    /// </summary>
    public void OnEnable()
    {
        // Gives every pressed answer button the released look: raised 15 units with its shadow at
        // (0, -15), the reverse of Clicked.
        foreach(Button a in availabeAnswers)
        {
            Relesed(a);
        }
        wasAnswered = false;
        pageTitle.text = "^test";
        nText.updateTranslation();
        // The counter is shown one-based: with a counter of 0 out of 10 questions the label reads
        // "1 / 10".
        questionNumber.text = string.Format("{0} / {1}", App.instance.GetQuestionsCounter() + 1, App.instance.GetNumberOfQuestions());

        //Wybór wersji testu
        if (App.instance.GetTestWriteAnswer())
        {
            //wersja testu do wpisywania odpowiedzi
            keybordPanel.gameObject.SetActive(true);
            answersPanel.gameObject.SetActive(false);
            CreateQuestionWritten();
        }
        else
        {
            //Wersja testu do wybierania odpowiedzi
            keybordPanel.gameObject.SetActive(false);
            answersPanel.gameObject.SetActive(true);
            CreateQuestion();
            PrepareAnswers();
        }

        // Subscribed on every enable; UnassignEvents removes both handlers again on each way off
        // the page.
        App.instance.TimeChanged += TimeChanged;
        App.instance.TimeEnded += TimeEnded;

        App.instance.ResetTimer();
        // The slider starts full at the time allowed per answer and is lowered by TimeChanged as
        // App reports the time left.
        timer.maxValue = App.instance.GetTimeForAnswer();
        timer.value = timer.maxValue;
    }
    /// <summary>
    /// Przygotowuje miejsce na pytanie
    /// </summary>
    private void PrepareQuestion()
    {
        // App builds the new question's data before the holder is cleared and the new question is
        // drawn from it.
        App.instance.CreateQuestion();
        // GetComponentsInChildren includes the holder itself as the first entry, so the loop
        // starts at 1 to keep the holder and destroy only the previous question.
        Transform[] children = questionHolder.GetComponentsInChildren<Transform>(true);
        for (int i = 1; i < children.Length; i++)
        {
            // Destroy is deferred to the end of the frame, and the array was taken before the new
            // question is instantiated, so the new question is never in it.
            Destroy(children[i].gameObject);
        }
    }
    /// <summary>
    /// Tworzy pytanie
    /// </summary>
    private void CreateQuestion()
    {
        PrepareQuestion();
        switch (App.instance.GetMode())
        {
            case Mode.DIVISION:
                Operation divisionQuestion = Instantiate(operations[2], questionHolder);
                // Division is shown as product divided by the second factor: with product 12 and
                // second factor 3 the text is "12 : 3 = ".
                string divisionText = string.Format("{0} : {1} = ", App.instance.GetProduct(), App.instance.GetSecondFactor());
                divisionQuestion.SetFirstText(divisionText);
                divisionQuestion.transform.SetParent(questionHolder);
                break;
            case Mode.MULTIPLICATION:
                Operation multiplicationQuestion = Instantiate(operations[2], questionHolder);
                string multiplicationText = string.Format("{0} x {1} = ", App.instance.GetFirstFactor(), App.instance.GetSecondFactor());
                multiplicationQuestion.SetFirstText(multiplicationText);
                multiplicationQuestion.transform.SetParent(questionHolder);
                break;
        }
    }

    private void CreateQuestionWritten()
    {
        PrepareQuestion();
        string operationText = string.Empty;
        switch (App.instance.GetMode())
        {
            case Mode.DIVISION:
                // Both modes instantiate the same WrittenOperation prefab; only the text differs.
                _instantiatedOperation = Instantiate(writtenOperation, questionHolder);
                operationText = string.Format("{0} : {1} = ", App.instance.GetProduct(), App.instance.GetSecondFactor());
                break;
            case Mode.MULTIPLICATION:
                _instantiatedOperation = Instantiate(writtenOperation, questionHolder);
                operationText = string.Format("{0} x {1} = ", App.instance.GetFirstFactor(), App.instance.GetSecondFactor());
                break;
        }

        _instantiatedOperation.SetOperationText(operationText);

        // Routes keypad digits and backspace to this question's operation and the accept key to
        // AcceptAnswer; Answer clears these three callbacks.
        keybordPanel.numberClicked = _instantiatedOperation.NewNumber;
        keybordPanel.backspace = _instantiatedOperation.Backspace;
        keybordPanel.accept = AcceptAnswer;
    }
    /// <summary>
    /// Przygotowuje kafelki odpowiedzi
    /// </summary>
    private void PrepareAnswers()
    {
        // Listeners from earlier questions are removed first, so a click never triggers Answer
        // more than once.
        foreach(Button a in availabeAnswers)
        {
            a.onClick.RemoveAllListeners();
        }

        // The answers must be created before GetAvailableAnswers is read below.
        App.instance.CreateAnswers(App.instance.GetNumberOfTestAnswers());

        for (int i = 0; i< App.instance.GetNumberOfTestAnswers(); i++)
        {
            // The loop variable is copied so each listener captures its own index; capturing i
            // directly would give every button the final value.
            int index = i;
            // Only the first N buttons are activated and labelled; the rest are left as they are.
            availabeAnswers[i].gameObject.SetActive(true);
                Text testText = availabeAnswers[i].GetComponentInChildren<Text>();
                if (testText != null)
                {
                    testText.text = App.instance.GetAvailableAnswers()[i].ToString();
                }
            availabeAnswers[i].onClick.AddListener(delegate { Answer(index); });
        }
    }
    /// <summary>
    /// Obluguje klikniecie odpowiedzi
    /// </summary>
    /// <param name="index"></param>
    public void Answer(int index)
    {
        if (!wasAnswered)
        {
            wasAnswered = true;
            UnassignEvents();
            keybordPanel.accept = null;
            keybordPanel.backspace = null;
            keybordPanel.numberClicked = null;
            // The counter is compared only after CheckTestAnswer has run; when it has reached the
            // number of questions the results are saved and the result page opens.
            App.instance.CheckTestAnswer(index);
            if (App.instance.GetQuestionsCounter() >= App.instance.GetNumberOfQuestions())
            {
                App.instance.SaveJson();
                ChangePage("TEST WYNIK", AnimationDirection.LEFT);
                // The timer is stopped only on the last question; on other questions the page is
                // reloaded and OnEnable resets the timer.
                App.instance.StopTimer();
            }
            else
            {
                ChangePage("TEST", AnimationDirection.LEFT);
            }
                
        }
    }
    /// <summary>
    /// Podbity przycisk 
    /// </summary>
    /// <param name="button"></param>
    public void Clicked(Button button)
    {
        // Recorded so Relesed undoes the offset exactly once: a button at y 100 goes to 85 here
        // and back to 100 on release.
        _pressed.Add(button);
        Vector3 pos = button.transform.position;
        pos.y -= 15;
        button.transform.position = pos;
        Shadow shadow = button.gameObject.GetComponent<Shadow>();
        if (shadow != null)
        {
            shadow.effectDistance = new Vector2(0f, 0f);
        }
    }
    /// <summary>
    /// Puszczony przycisk
    /// </summary>
    /// <param name="button"></param>
    public void Relesed(Button button)
    {
        // Remove returns false for a button that was never pressed, so such a button is not pushed
        // up 15 units.
        if (!_pressed.Remove(button))
            return;
        Vector3 pos = button.transform.position;
        pos.y += 15;
        button.transform.position = pos;
        Shadow shadow = button.gameObject.GetComponent<Shadow>();
        if (shadow != null)
        {
            shadow.effectDistance = new Vector2(0f, -15f);
        }
    }

    /// <summary>
    /// The keypad counterpart of Answer, with the same guard and the same page choice.
    /// </summary>
    public void AcceptAnswer()
    {
        if (!wasAnswered)
        {
            wasAnswered = true;
            UnassignEvents();
            // GetAnswer returns -1 when no digit was typed.
            App.instance.CheckTestWrittenAnswer(_instantiatedOperation.GetAnswer());
            if (App.instance.GetQuestionsCounter() >= App.instance.GetNumberOfQuestions())
            {
                App.instance.SaveJson();
                ChangePage("TEST WYNIK", AnimationDirection.LEFT);
                App.instance.StopTimer();
            }
            else
            {
                ChangePage("TEST", AnimationDirection.LEFT);
            }
                
        }
    }

    /// <summary>
    /// Przycisk wyjścia z testu
    /// </summary>
    public void ReturnBtn()
    {
        // Passes false to App.SetChangeTime while the dialog is open; either dialog button passes
        // true again.
        App.instance.SetChangeTime(false);
        // Arguments are in the dialog's order of negative text, positive text, then question.
        testQuitWarning.ChangeText("^stop", "^continnue", "^quitTest");
        testQuitWarning.gameObject.SetActive(true);
        testQuitWarning.OnYes += TestQuitYes;
        testQuitWarning.OnNo += TestQuitNo;
    }

    public void TestQuitYes()
    {
        // Each handler detaches both handlers, so whichever button is pressed, the dialog is left
        // with no subscriptions from this page.
        testQuitWarning.OnYes -= TestQuitYes;
        testQuitWarning.OnNo -= TestQuitNo;
        App.instance.SetChangeTime(true);
        testQuitWarning.gameObject.SetActive(false);
        // Stops timer events from reaching this page after it is left for the start page.
        UnassignEvents();
        ChangePage("START", AnimationDirection.RIGHT);
    }

    public void TestQuitNo()
    {
        testQuitWarning.OnYes -= TestQuitYes;
        testQuitWarning.OnNo -= TestQuitNo;
        App.instance.SetChangeTime(true);
        testQuitWarning.gameObject.SetActive(false);
    }

    public void TimeChanged()
    {
        // The slider's maximum is the full answer time, so it empties as the time left drops.
        timer.value = App.instance.GetTimeLeft();
    }

    public void TimeEnded()
    {
        // No answer is checked here; the next page is chosen by the same counter comparison used
        // after an answer.
        UnassignEvents();
        if (App.instance.GetQuestionsCounter() >= App.instance.GetNumberOfQuestions())
        {
            ChangePage("TEST WYNIK", AnimationDirection.LEFT);
        }
        else
        {
            ChangePage("TEST", AnimationDirection.LEFT);
        }
    }

    /// <summary>
    /// Called on every exit path so App's events no longer call into this page.
    /// </summary>
    private void UnassignEvents()
    {
        App.instance.TimeChanged -= TimeChanged;
        App.instance.TimeEnded -= TimeEnded;
    }
    /// <summary>
    /// The device back action goes through the same quit confirmation as the on-screen button.
    /// </summary>
    public override void BackBtn()
    {
        ReturnBtn();
    }
}

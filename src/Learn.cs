/*
 * Runs one practice question per enable, for multiplication or division. The question is answered
 * either by picking one of four buttons or by typing on the on-screen keyboard. OnEnable asks App
 * for a new question and builds the view, and App checks each answer. A correct answer triggers
 * the page's Animator. When AnimationEnd is called, it waits half a second and then moves to the
 * next question; after the last question it saves and opens the result page instead. Going back to
 * START cancels that pending step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Honeti;
using System.Linq;

/// <summary>
/// Pairs an answer button with whether it has already been tried wrongly for the current question.
/// </summary>
[System.Serializable]
public class Btn
{
    public Button availableAnswer;
    [HideInInspector]
    public bool wasAnswered;
}

public class Learn : Page {
    public List<Btn> availabeAnswers = new List<Btn>();
    public List<Sprite> cubes = new List<Sprite>();
    public List<Operation> operations = new List<Operation>();
    public Text pageTitle, nextButtonText, sessionNumber, questionCounter;
    public Transform operationHolder, cubesHolder, starsHolder, predefinedAnswers;
    public Keyboard keyboard;
    public Image diceImage;
    public Button nextButton;
    public Image[] stars = new Image[5];
    public Sprite emptyStar, fullStar;
    public I18NText nText;
    public WrittenOperation writtenOperation;

    private WrittenOperation _instantiatedOperation;
    /// <summary>
    /// Static, so the last predefined-answer operation is shared by every Learn instance, including
    /// a clone made when the page moves to itself.
    /// </summary>
    private static Operation operationText;
    /// <summary>
    /// wasAnswered blocks further button answers after a correct one; animationEnd lets
    /// NextQuestion proceed; pageChanged cancels the pending move after ReturnBtn.
    /// </summary>
    private bool wasAnswered, animationEnd, pageChanged;
    /// <summary>
    /// Distinct wrong typed answers for this question, so a repeated one is rejected without asking
    /// App again.
    /// </summary>
    private List<int> _wrongAnswers = new List<int>();

    void OnEnable()
    {
        pageChanged = false;
        pageTitle.text = "^lesson";
        nText.updateTranslation(false);
        nextButtonText.text = "^next";
        wasAnswered = false;
        animationEnd = false;
        _wrongAnswers.Clear();
        nextButton.gameObject.SetActive(false);
        App.instance.CreateQuestion(true);
        PrepareCubes();

        if(App.instance.GetLearnWrittenAnswer())
        {
            predefinedAnswers.gameObject.SetActive(false);
            keyboard.gameObject.SetActive(true);
            PrepareWrittenQuestion();
        }
        else
        {
            keyboard.gameObject.SetActive(false);
            predefinedAnswers.gameObject.SetActive(true);
            PrepareAnswers();
            PrepareQuestion();
        }

        LoadStars();
        sessionNumber.text = string.Format("{0}", App.instance.GetSession());
        // The counter is zero-based, so one is added.
        questionCounter.text = string.Format("{0} / {1}", App.instance.GetQuestionsCounter() + 1, App.instance.GetNumberOfLearnQuestions());
    }

    /// <summary>
    /// All stars are reset, then the first series stars of the current operation are filled; series
    /// 3 fills stars 0 to 2, and series must not exceed the five stars.
    /// </summary>
    void LoadStars()
    {
        foreach (var star in stars)
            star.sprite = emptyStar;

        for(int i = 0; i < App.instance.GetCurrentOperation().series; i++)
        {
            stars[i].sprite = fullStar;
        }
    }

    /// <summary>
    /// Index 0 of GetComponentsInChildren is the holder itself, so starting from 1 keeps the holder
    /// and removes every operation under it.
    /// </summary>
    void RemovePreviousOperations()
    {
        var children = operationHolder.GetComponentsInChildren<Transform>(true);
        for(int i = 1; i < children.Length; i++)
            Destroy(children[i].gameObject);
    }

    void PrepareQuestion()
    {

        RemovePreviousOperations();

        // Both modes use the third operation prefab; product 12 with second factor 3 shows "12 : 3
        // = ", and factors 4 and 3 show "4 x 3 = ".
        switch (App.instance.GetMode())
        {
            case Mode.DIVISION:
              var divOp = Instantiate(operations[2], operationHolder);
              string questionText = string.Format("{0} : {1} = ", App.instance.GetProduct(), App.instance.GetSecondFactor());
              divOp.SetFirstText(questionText);
              operationText = divOp;
              divOp.transform.SetParent(operationHolder);
                break;
            case Mode.MULTIPLICATION:
              var mulOp = Instantiate(operations[2], operationHolder);
              questionText = string.Format("{0} x {1} = ", App.instance.GetFirstFactor(), App.instance.GetSecondFactor());
              mulOp.SetFirstText(questionText);
              operationText = mulOp;
              mulOp.transform.SetParent(operationHolder);
                break;
        }
    }

    /// <summary>
    /// Old listeners are cleared first so that a button does not also call Answer for an earlier
    /// question.
    /// </summary>
    void PrepareAnswers()
    {
        foreach (var ans in availabeAnswers)
            ans.availableAnswer.onClick.RemoveAllListeners();

        App.instance.CreateAnswers(4);

        for (int i = 0; i < 4; i++)
        {
            // Copy the loop variable so that each listener keeps its own index instead of the
            // final value of i.
            int index = i;
            Text buttonText = availabeAnswers[index].availableAnswer.GetComponentInChildren<Text>();
            if (buttonText != null)
                buttonText.text = App.instance.GetAvailableAnswers()[index].ToString();

            availabeAnswers[index].wasAnswered = false;

            availabeAnswers[index].availableAnswer.onClick.AddListener(() => Answer(index));
        }

    }

    /// <summary>
    /// Clears earlier cubes, skipping the holder's own Image at index 0. It then draws one cube per
    /// unit of the first factor, each showing the sprite for the second factor: 3 x 4 gives three
    /// cubes using cubes[3]. The second factor must lie between 1 and the sprite count, and zero
    /// draws nothing.
    /// </summary>
    void PrepareCubes()
    {
        var children = cubesHolder.GetComponentsInChildren<Image>();
        for (int i = 1; i < children.Length; i++)
            Destroy(children[i].gameObject);

        if (App.instance.GetSecondFactor() != 0)
            for (int i = 0; i < App.instance.GetFirstFactor(); i++)
            {
                var cube = Instantiate(diceImage, cubesHolder);
                cube.sprite = cubes[App.instance.GetSecondFactor() - 1];
            }
    }

    /// <summary>
    /// Digit and backspace keys edit the typed answer directly on the new operation, while Accept
    /// goes through AcceptAnswer.
    /// </summary>
    private void PrepareWrittenQuestion()
    {
        RemovePreviousOperations();
        string questionText = string.Empty;
        switch (App.instance.GetMode())
        {
            case Mode.DIVISION:
                _instantiatedOperation = Instantiate(writtenOperation, operationHolder);
                questionText = string.Format("{0} : {1} = ", App.instance.GetProduct(), App.instance.GetSecondFactor());
              break;
            case Mode.MULTIPLICATION:
                _instantiatedOperation = Instantiate(writtenOperation, operationHolder);
                questionText = string.Format("{0} x {1} = ", App.instance.GetFirstFactor(), App.instance.GetSecondFactor());
                break;
        }

        _instantiatedOperation.SetOperationText(questionText);

        keyboard.backspace = _instantiatedOperation.Backspace;
        keyboard.numberClicked = _instantiatedOperation.NewNumber;
        keyboard.accept = AcceptAnswer;
    }

    public void AcceptAnswer()
    {
        // An answer already rejected counts as wrong without calling App, because the && stops
        // early, so App is asked about each distinct value once.
        if (!_wrongAnswers.Contains(_instantiatedOperation.GetAnswer()) && App.instance.CheckLearnWrittenAnswer(_instantiatedOperation.GetAnswer()))
        {
            keyboard.accept = null;
            keyboard.backspace = null;
            keyboard.numberClicked = null;
            Animator anim = transform.GetComponent<Animator>();
            if (anim != null)
            {
                anim.SetTrigger("Correct");
                _instantiatedOperation.Correct();
            }
        }
        else
        {
            if(!_wrongAnswers.Contains(_instantiatedOperation.GetAnswer()))
                _wrongAnswers.Add(_instantiatedOperation.GetAnswer());

            Animator anim = transform.GetComponent<Animator>();
            if(anim != null)
            {
                anim.SetTrigger("Wrong");
            }
            _instantiatedOperation.SetResetInput(true);
        }
    }

    public void Answer(int index)
    {
        if (!wasAnswered)
        {
            Animator anim = availabeAnswers[index].availableAnswer.GetComponent<Animator>();
            // Both flags say whether this button is still untried for this question; a wrong pick
            // marks it, so pressing that button again passes false.
            if (App.instance.CheckAnswer(index, !availabeAnswers[index].wasAnswered, !availabeAnswers[index].wasAnswered))
            {
                wasAnswered = true;
                anim.SetTrigger("correctAnswer");
                Animator gameAnim = transform.GetComponent<Animator>();
                if (gameAnim != null)
                {
                    gameAnim.SetTrigger("Correct");
                    operationText.ChangeColor();
                }
            }
            else
            {
                availabeAnswers[index].wasAnswered = true;
                anim.SetTrigger("wrongAnswer");
                Animator gameAnim = transform.GetComponent<Animator>();
                if (gameAnim != null)
                {
                    gameAnim.SetTrigger("Wrong");
                }
            }
        }
    }


    /// <summary>
    /// Pressed look: the button moves down 15 units and loses its shadow. Relesed reverses both, so
    /// the two calls must come in pairs or the button's position accumulates the offset.
    /// </summary>
    public void Clicked(Button button)
    {
        var position = button.transform.position;
        position.y -= 15;
        button.transform.position = position;
        var shadow = button.gameObject.GetComponent<Shadow>();
        if (shadow != null)
        {
            shadow.effectDistance = new Vector2(0,0);
        }
    }

    public void Relesed(Button button)
    {
        var position = button.transform.position;
        position.y += 15;
        button.transform.position = position;
        var shadow = button.gameObject.GetComponent<Shadow>();
        if (shadow != null)
        {
            shadow.effectDistance = new Vector2(0, -15);
        }
    }

    /// <summary>
    /// Records that the feedback animation finished and, unless the user already left with
    /// ReturnBtn, schedules the next question.
    /// </summary>
    public void AnimationEnd()
    {
        animationEnd = true;
        if (pageChanged) return;

        StartCoroutine(WaitForChangePage());
    }

    public void ChangeOperation()
    {
        if(App.instance.GetLearnWrittenAnswer())
        {
            if(_instantiatedOperation != null)
                _instantiatedOperation.CorrectAnswer(App.instance.GetLearnAnswer());
        }
        else
        {
            if(operationText != null)
                operationText.CorrectAnswer(App.instance.GetLearnAnswer());
        }
        
    }

    public void UpdateStars()
    {
        LoadStars();
    }

    public void ResetOperationColor()
    {
        if (App.instance.GetLearnWrittenAnswer())
        {
            if (_instantiatedOperation != null)
                _instantiatedOperation.ChangeColor();
        }
        else
        {
            if (operationText != null)
                operationText.ResetColor();
        }
    }

    public void ReturnBtn()
    {
        pageChanged = true;
        ChangePage("START", AnimationDirection.RIGHT);
    }

    /// <summary>
    /// pageChanged is checked again after the half-second wait, because ReturnBtn may run during
    /// it.
    /// </summary>
    IEnumerator WaitForChangePage()
    {
        yield return new WaitForSeconds(.5f);
        if (!pageChanged)
            NextQuestion();
    }

    /// <summary>
    /// Does nothing until AnimationEnd has run. While the zero-based counter is below the lesson
    /// length, this page's name is requested again for the next question. After the last question,
    /// the results are saved and the session is advanced before the result page opens.
    /// </summary>
    public void NextQuestion()
    {
        if (animationEnd)
        {
            if (App.instance.GetQuestionsCounter() < App.instance.GetNumberOfLearnQuestions())
            {
                ChangePage("NAUKA", AnimationDirection.LEFT);
            }
            else
            {
                App.instance.SaveJson();
                App.instance.IncreaseSession();
                ChangePage("NAUKA WYNIK", AnimationDirection.LEFT);
            }
        }
    }

    public override void BackBtn()
    {
        ReturnBtn();
    }
}

/*
 * Holds one written question: the operation text and the number typed on the keypad. NewNumber and
 * Backspace edit a list of at most three digits, and each edit updates the shown text and the
 * parsed answer. SetResetInput makes the next key clear what was typed before.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WrittenOperation : MonoBehaviour
{
    public Text operationText;
    public Text answerText;

    public Animator animator;
    public Transform answerInput;

    /// <summary>
    /// At most three digits, so typed answers range from 0 to 999.
    /// </summary>
    private List<int> _numbers = new List<int>();
    /// <summary>
    /// Starts at -1; GetAnswer also returns -1 whenever no digit has been typed.
    /// </summary>
    private int _answer = -1;

    /// <summary>
    /// When set, the next digit or backspace first clears the previous input.
    /// </summary>
    private bool _resetInput = false;

    public void SetOperationText(string text)
    {
        operationText.text = string.Format("{0}", text);
    }

    public void Backspace()
    {
        if (_resetInput)
        {
            _numbers.Clear();
            _resetInput = false;
        }
        if (_numbers.Count > 0)
        {
            _numbers.RemoveAt(_numbers.Count - 1);
        }
        ShowAnswer();
    }

    public void NewNumber(int number)
    {
        if (_resetInput)
        {
            _resetInput = false;
            _numbers.Clear();
        }
        // Digits beyond the third are ignored without redrawing.
        if (_numbers.Count < 3)
        {
            _numbers.Add(number);
            ShowAnswer();
        }
    }

    private void ShowAnswer()
    {
        string finalNumber = string.Empty;
        foreach (int number in _numbers)
        {
            // Digits are concatenated before parsing: 0 then 7 shows "07" and parses to 7.
            finalNumber += number.ToString();
        }
        answerText.text = finalNumber;
        bool correct = Int32.TryParse(finalNumber, out _answer);
        if (!correct)
        {
            // A failed parse stores 0, but GetAnswer returns -1 before this value is used when the
            // list is empty.
            _answer = 0;
        }
    }

    public int GetAnswer()
    {
        if (_numbers.Count == 0)
        {
            return -1;
        }
        return _answer;
    }

    public void ChangeColor()
    {
        animator.SetTrigger("Wrong");
    }

    public void Correct()
    {
        animator.SetTrigger("Correct");
    }

    public void CorrectAnswer(string text)
    {
        // Hides the input field and replaces the operation text with the text passed in.
        answerInput.gameObject.SetActive(false);
        operationText.text = text;
    }

    public void SetResetInput(bool resetInput)
    {
        _resetInput = resetInput;
    }
}

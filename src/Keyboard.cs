/*
 * Passes key presses on to whichever delegates are assigned and ignores keys with no delegate;
 * Learn points these delegates at a written answer.
 */
using UnityEngine;

public class Keyboard : MonoBehaviour {

    public delegate void NumberClicked(int number);

    public delegate void Call();

    public NumberClicked numberClicked;
    public Call backspace, accept;

    public void OnNumberClicked(int number)
    {
        if (numberClicked != null)
            numberClicked(number);
    }

    public void OnBackspace()
    {
        if (backspace != null)
            backspace();
    }

    public void OnAccept()
    {
        if (accept != null)
            accept();
    }

}

/*
 * Question display for one operation: callers set the two operand texts, then CorrectAnswer swaps
 * in the result and the animator triggers play the color changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Operation : MonoBehaviour {

	public Text firstText;
	public Text secondText;
	public Transform questionMark;
	public Animator animator;
	public Color defaultColor;

	public void SetFirstText(string firstQuestionText){

		firstText.text = firstQuestionText;

	}

	public void SetSecondText(string secondQuestionText){

		secondText.text = secondQuestionText;

	}

	public void CorrectAnswer(string correctText){
		// The second text is optional, but the question mark has no null check and must be
		// assigned.
		if (secondText != null) {
			secondText.gameObject.SetActive (false);
		}
		questionMark.gameObject.SetActive (false);
		firstText.text = correctText;
	}

	public void ChangeColor(){
		animator.SetTrigger ("correct");
	}

	public void ResetColor(){
		animator.SetTrigger ("changeColor");
	}

}

/*
 * Settings page that works on a local copy of the settings, filled from App.instance in OnEnable.
 * Input handlers edit only that copy. ReturnBtn checks it and writes it back only when valid. The
 * ads toggle and the progress reset are exceptions: both change App state right away.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Honeti;

public class Settings : Page
{
	public List<Transform> modes = new List<Transform>();
	public List<Toggle> firstFactor = new List<Toggle>();
	public List<Toggle> secondFactor = new List<Toggle>();
	public List<int> firstFactorNumbers = new List<int>();
	public List<int> secondFactorNumbers = new List<int>();

	public Warning settingsError;
	public TestQuitWarning quitWarning;

	public InputField productFromInput;
	public InputField productToInput;
	public InputField timeForAnswerInput;
	public InputField percentToWrittenLearn;

	public Toggle turnAdsOff;
	public Toggle testWrittenAnswers;

	public Color toggleInActiveColor;
	public Color white;
	public Color blue;

	private Mode mode;
	private double timeForAnswer;
	private int numberOfAnswers;
	private int productFrom;
	private int productTo;
	private int percent;
	private bool testWritten;
	/// <summary>
	/// Factor toggles are switched on from saved numbers only on the first load, so later visits
	/// keep whatever toggle state is on screen.
	/// </summary>
	private bool loadSettings = true;

	private void LoadSettings ()
	{
		productFromInput.text = App.instance.GetProductFrom ().ToString ();
		productToInput.text = App.instance.GetProductTo ().ToString ();

		if (loadSettings) {

			foreach (var firstFactor in App.instance.GetFirstFactorNumbers()) {
				// Each factor value is used directly as a toggle index, so the list order must
				// match the numbers, with index n labelled n.
				this.firstFactor [firstFactor].isOn = true;
			}

			foreach (var secondFactor in App.instance.GetSecondFactorNumbers()) {
				this.secondFactor [secondFactor].isOn = true;
			}

			loadSettings = false;
		}

		timeForAnswerInput.text = App.instance.GetTimeForAnswer ().ToString ();

		// Set by MainMenu.BackBtn; after a return from the background, ads come back on and the
		// toggle shows them as enabled.
		if (App.instance.wasRestarted) {
			App.instance.wasRestarted = false;
			turnAdsOff.isOn = false;
			App.instance.SetAddsState (true);
		} else {
			turnAdsOff.isOn = !App.instance.GetAddsState ();
		}

		testWrittenAnswers.isOn = App.instance.GetTestWriteAnswer ();
		testWritten = App.instance.GetTestWriteAnswer ();
		percentToWrittenLearn.text = string.Format("{0}{1}", App.instance.GetLearnWrittenPercent(), "%");
		percent = App.instance.GetLearnWrittenPercent ();
	}

	private void OnEnable ()
	{
		mode = App.instance.GetMode ();
		timeForAnswer = App.instance.GetTimeForAnswer();
		numberOfAnswers = App.instance.GetNumberOfTestAnswers ();
		productFrom = App.instance.GetProductFrom ();
		productTo = App.instance.GetProductTo ();

		LoadSettings ();

		// The modes list is indexed by the Mode enum's integer value; the same mapping is used in
		// ChangeMode.
		var animator = modes [(int)mode].GetComponent<Animator> ();

		animator.SetTrigger ("Clicked");
	}

	public void ChangeMode (int modeId)
	{

		// Selecting the mode that is already active does nothing, so its Clicked animation is not
		// replayed.
		if (modeId != (int)mode) {
			var animator = modes [(int)mode].GetComponent<Animator> ();

			animator.SetTrigger ("Idle");

			mode = (Mode)modeId;

			animator = modes [modeId].GetComponent<Animator> ();

			animator.SetTrigger ("Clicked");
		}
	}

	public void CheckProductFrom (InputField productFromInput)
	{

		// The displayed text component is read, not InputField.text. When parsing fails, TryParse
		// sets number to 0. Values above 100 become 100, so "150" becomes 100. An empty field
		// restores the last accepted value.
		Text productFromText = productFromInput.textComponent.GetComponent<Text> ();

		if (productFromText != null) {

			if (!string.IsNullOrEmpty (productFromText.text)) {

				var number = -1;

				int.TryParse (productFromText.text, out number);
				productFrom = number;

				if (number > 100) {
					productFromInput.text = "100";
					productFrom = 100;
				} else {
					productFrom = number;
				}

			} else {
				productFromInput.text = productFrom.ToString ();
			}

		}

	}

	public void CheckProductTo (InputField productToInput)
	{

		// Same rules as CheckProductFrom, applied to the upper end of the range.
		Text productToText = productToInput.textComponent.GetComponent<Text> ();

		if (productToText != null) {

			if (!string.IsNullOrEmpty (productToText.text)) {
				var number = -1;

				int.TryParse (productToText.text, out number);
				productTo = number;

				if (number > 100) {
					productToInput.text = "100";
					productTo = 100;
				} else {
					productTo = number;
				}

			} else {
				productToInput.text = productTo.ToString ();
			}

		}
	}

	public void FirstFactorChanged (Toggle toggle)
	{
		ChangeNumbersRange (firstFactorNumbers, toggle);
	}

	public void SecondFactorChanged (Toggle toggle)
	{
		ChangeNumbersRange (secondFactorNumbers, toggle);
	}

	/// <summary>
	/// Toggles one number in or out of the list, using the toggle's label. For a label "7", the 7
	/// is added and the text turns white if absent, or removed and greyed if present. Labels that
	/// are not numbers are ignored.
	/// </summary>
	public void ChangeNumbersRange (List<int> numbersRange, Toggle toggle)
	{
		var value = -1;
		var text = toggle.GetComponentInChildren<Text> ();
		var parsed = int.TryParse (text.text, out value);

		if (parsed) {
			if (numbersRange.Contains (value)) {
				
				if (text != null) {
					text.color = toggleInActiveColor;
				}
				numbersRange.Remove (value);
			} else {
				
				if (text != null) {
					text.color = white;
				}
				numbersRange.Add (value);
			}

		}
	}

	public void ChangeTimeForAnswer (InputField time)
	{
		double value = 0;
		// A value of zero or less keeps the previous time, and text that is not a number resets it
		// to 15. For example, "-3" leaves the time as it was, and the normalised value is written
		// back to the field.
		var parsed = double.TryParse (time.text, out value);

		if (parsed) {
			if (value <= 0) {
				value = timeForAnswer;
			}
			timeForAnswer = value;
		} else {
			timeForAnswer = 15;
		}
		time.text = timeForAnswer.ToString ();
	}

	/// <summary>
	/// This takes effect in App immediately and is not subject to ReturnBtn validation.
	/// </summary>
	public void TurnAddsOff (Image checkmark)
	{
		if (App.instance.GetAddsState ()) {
			App.instance.SetAddsState (false);
		} else {
			App.instance.SetAddsState (true);
		}

	}

	public void TestWrittenAnswer (Toggle test)
	{
		testWritten = test.isOn;
	}

	public void ChangeWrittenLearnPercent ()
	{
		// The field shows a trailing "%", which the parse leaves out; text that is not a number
		// falls back to 20, and valid values are clamped to 0..50.
		var parsed = int.TryParse (percentToWrittenLearn.text.TrimEnd ('%'), out percent);

		// For example, "70%" parses to 70 and is shown back as "50%".
		if (parsed) {

			if (percent > 50) {
				percent = 50;
			} else if (percent < 0) {
				percent = 0;
			}

		} else {
			percent = 20;
		}

		percentToWrittenLearn.text = string.Format("{0}{1}", percent, "%");
	}

	public void ResetProgress(){
		quitWarning.ChangeText ("^reset", "^keep", "^resetProgressQuestion");
		quitWarning.gameObject.SetActive (true);
		// Both handlers are removed again in OnNo, so reopening the dialog does not stack
		// subscriptions as long as it closes through yes or no.
		quitWarning.OnNo += OnNo;
		quitWarning.OnYes += OnYes;
	}

	private void OnYes(){
		Debug.Log ("reset");
		// Clears the wrong, total and series counters of every operation in both lists of the
		// current profile, then resets sessions.
		var profile = App.instance.GetCurrentUserProfile ();
		foreach (var operation in profile.multiplication) {
			operation.wrongAnswers = 0;
			operation.allAnswers = 0;
			operation.series = 0;
		}
		profile = App.instance.GetCurrentUserProfile ();
		foreach (var operation in profile.division) {
			operation.wrongAnswers = 0;
			operation.allAnswers = 0;
			operation.series = 0;
		}
		App.instance.ResetSessions ();
		// Reuses OnNo to unsubscribe and hide the dialog once the reset is done.
		OnNo ();
	}

	private void OnNo(){
		quitWarning.OnYes -= OnYes;
		quitWarning.OnNo -= OnNo;
		quitWarning.gameObject.SetActive (false);
	}

	public void ReturnBtn ()
	{
		firstFactorNumbers.Sort ();
		secondFactorNumbers.Sort ();

		// Range checks come first. Nothing reaches App unless both checks pass; on failure, the
		// matching warning key is shown and the page stays open.
		if (CheckRanges ()) {

			if(CheckNumberForAnswers()){
				
				App.instance.SetMode (mode);
				App.instance.SetProductRangeFrom (productFrom);
				App.instance.SetProductRangeTo (productTo);
				App.instance.SetTime (timeForAnswer);
				// Factor lists and the product range must be set before FilterAvailabeOperations,
				// and CheckProgress and Save run after everything is stored.
				App.instance.SetFirstFactorNumbers (firstFactorNumbers);
				App.instance.SetSecondFactorNumbers (secondFactorNumbers);
				App.instance.FilterAvailabeOperations ();
				App.instance.SetWrittenLearnPercent (percent);
				App.instance.SetTestWrittenAnswers (testWritten);
				App.instance.CheckProgress ();
				App.instance.Save();
				ChangePage ("START", AnimationDirection.RIGHT);
			}else{
				settingsError.gameObject.SetActive (true);
				settingsError.ChangeWarningText ("^answersError");
			}

		} else {
			settingsError.gameObject.SetActive (true);
			settingsError.ChangeWarningText ("^rangeError");
		}
	}

	private bool CheckNumberForAnswers ()
	{
		// Each factor list and the product range must each hold at least numberOfAnswers values.
		// For example, products 1..3 give three values, which fails when four answers are
		// required.
		if (firstFactorNumbers.Count >= numberOfAnswers && secondFactorNumbers.Count >= numberOfAnswers &&  (productTo - productFrom + 1) >= numberOfAnswers) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Valid when from is at most to, both factor lists are non-empty, and at least one product of
	/// a chosen pair falls within [from, to]. For example, factors {2} and {3} with range 1..5 give
	/// only 6, which fails.
	/// </summary>
	private bool CheckRanges ()
	{
		if (productFrom > productTo) {
			return false;
		}

		if (firstFactorNumbers.Count <= 0) {
			return false;
		}

		if (secondFactorNumbers.Count <= 0) {
			return false;
		}

		var products = new List<int> ();

		var productsRange = Enumerable.Range (productFrom, (productTo - productFrom + 1));

		foreach (var factor1 in firstFactorNumbers) {
			foreach (var factor2 in secondFactorNumbers) {
				products.Add (factor1 * factor2);
			}
		}
		var productsInRange = products.Where(product => productsRange.Contains(product));

		if (productsInRange.Count () == 0) {
			return false;
		}

		return true;
	}

	public override void BackBtn ()
	{
		ReturnBtn();
	}

}

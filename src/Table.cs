/*
 * Times-table page: picking a number rebuilds a list of twelve equation rows. Each row shows that
 * number times 0 through 11 and star progress taken from the profile's multiplication operations
 * with that first factor. Rows are created from a template under leftHolder and destroyed before
 * each rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class Table : Page {

	private int chosenNumber;
	public Text progressText;
	public Image progressImage;
	public Transform equationText;
	public Transform leftHolder;
	public Toggle chosenToggle;
	public Color toggleTextOffColor;
	List<Transform> instantiatedEquations = new List<Transform> ();

	/// <summary>
	/// chosenNumber starts at 0, so the first enable shows the zero table until a toggle picks a
	/// number.
	/// </summary>
	void OnEnable () {
		ChangeEquation (chosenNumber);
		if (chosenToggle != null) {
			chosenToggle.isOn = true;
			var animator = chosenToggle.gameObject.GetComponent<Animator> ();
			animator.SetTrigger ("Clicked");
		}
	}

	private void ChangeEquation (int chosenNumber)
	{
		// Old rows are destroyed before new ones are created, so rows from earlier numbers never
		// pile up.
		for (int i = 0; i < instantiatedEquations.Count; i++) {
			Destroy (instantiatedEquations [i].gameObject);
		}
		instantiatedEquations.Clear ();

		GenerateEquation (leftHolder);
			
	}

	private void GenerateEquation (Transform holder)
	{

		var operations = GetOperations (chosenNumber);
		// With no matching operations, the progress text and image turn fully transparent, and
		// they become opaque again otherwise.
		if (operations.Count () == 0) {
			var color = progressText.color;
			color.a = 0;
			var colorImage = progressImage.color;
			colorImage.a = 0;

			progressText.color = color;
			progressImage.color = colorImage;
		} else {
			var color = progressText.color;
			color.a = 1;
			var colorImage = progressImage.color;
			colorImage.a = 1;

			progressText.color = color;
			progressImage.color = colorImage;
		}

		for (int i = 0; i < 12; i++) {
			var instantiatedEquation = Instantiate (equationText, holder);
			instantiatedEquation.SetParent (holder);
			TablesEntry entry = instantiatedEquation.GetComponent<TablesEntry> ();
			// Rows are matched to operations by position: row i takes operations[i], and rows
			// beyond the list fade their stars. Row 3 for 7 reads "7 x 3 = 21".
			if (i < operations.Count) {

				entry.AssignStars (App.instance.GetProgressStars(operations [i].series * 20));
				entry.equation.text = string.Format ("{0} x {1} = {2}", chosenNumber, i, chosenNumber * i);
			} else {
				entry.FadeStars ();
				entry.equation.text = string.Format ("{0} x {1} = {2}", chosenNumber, i, chosenNumber * i);
			}
			instantiatedEquations.Add (instantiatedEquation);
		}

	}

	public void ChangeNumber (Toggle toggle)
	{
		var text = toggle.gameObject.GetComponentInChildren<Text> ();
		var animator = toggle.gameObject.GetComponent<Animator> ();

		if (toggle.isOn) {
			chosenToggle = toggle;
			var number = -1;
			bool parsed = int.TryParse (text.text, out number);
			if (parsed) {
				// The Clicked animation plays only when the number really changes, but the rows
				// are rebuilt either way.
				if (chosenNumber != number) {
					animator.SetTrigger ("Clicked");
				}
				chosenNumber = number;
				ChangeEquation (chosenNumber);
			}
		} else {
			animator.SetTrigger ("Idle");
		}
	}

	public List<OperationData> GetOperations(int value)
	{
		// The multiplication list is always read, whatever the app mode.
		var operations = App.instance.GetCurrentUserProfile ().multiplication;
		return operations.Where (o => o.firstFactor.Equals (value)).ToList ();
	}

	public void ReturnBtn(){
		ChangePage ("START", AnimationDirection.RIGHT);
	}

	public override void BackBtn ()
	{
		ReturnBtn ();
	}

}

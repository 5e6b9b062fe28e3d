/*
 * Row of one times-table entry: the equation text plus five star images, filled in half-star steps
 * or hidden entirely.
 */
using UnityEngine;
using UnityEngine.UI;

public class TablesEntry : MonoBehaviour {

	public Text equation;
	public Sprite emptyStar;
	public Sprite halfStar;
	public Sprite fullStar;
	public Image[] stars = new Image[5];

	public void AssignStars(int starsQuantity){
		var currentStarNumber = 0;
		// Each odd step puts a half star in the current slot, and each even step makes it full and
		// moves on. For an input of 5, slots 0 and 1 are full and slot 2 is half; the second loop
		// starts at 3 and empties slots 3 and 4. Inputs range 0..10 for five images.
		for (int i = 0; i < starsQuantity; i++) {
			if ((i + 1) % 2 == 0) {
				stars [currentStarNumber].sprite = fullStar;
				currentStarNumber++;
			} else {
				stars [currentStarNumber].sprite = halfStar;
			}
		}

		for (int i = currentStarNumber + starsQuantity % 2; i < stars.Length; i++) {
			stars [i].sprite = emptyStar;
		}
	}

	public void FadeStars(){
		// Only alpha changes here, and AssignStars does not restore it.
		foreach (var star in stars) {
			var color = star.color;
			color.a = 0;
			star.color = color;
		}
	}

}

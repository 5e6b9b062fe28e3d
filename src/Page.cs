/*
 * Base class for every screen: pages ask for navigation by raising OnChangePage, and on Android
 * the Escape key calls each subclass's BackBtn once the page is loaded.
 */
using UnityEngine;

public abstract class Page : MonoBehaviour
{	

	public delegate void ChangePageHandler (string pageName, AnimationDirection animationDirection);
	public event ChangePageHandler OnChangePage;
	protected string previousPage;
	public bool isLoaded = false;

	protected virtual void Update(){
		if (Application.platform == RuntimePlatform.Android) {
			// Requiring isLoaded keeps a back press during a transition from firing navigation
			// twice.
			if (Input.GetKeyUp (KeyCode.Escape) && isLoaded) {
				BackBtn ();
			}
		}
	}

	protected void ChangePage(string pageName, AnimationDirection animationDirection){
		// With no subscriber attached, navigation requests are silently dropped.
		if (OnChangePage != null) {
			OnChangePage (pageName, animationDirection);
		}
	}

	public void RemoveAllEvents(){
		if (OnChangePage != null) {
			// The invocation list is a snapshot, so removing handlers inside the loop is allowed.
			foreach (ChangePageHandler @delegate in OnChangePage.GetInvocationList()) {
				OnChangePage -= @delegate;
			}
		}
	}

	public void SetPreviousPage(string previousPage){
		this.previousPage = previousPage;
	}

	public abstract void BackBtn ();

}

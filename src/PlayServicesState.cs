/*
 * Shows the signedInGo objects and hides the signedOutGo ones, or the reverse, to match the
 * game-services sign-in state. The state is checked once in Start and again after each sign-in
 * success, cancel or failure event.
 */
using UnityEngine;
using AndroidPlugin;
using GooglePlayGames;
using UnityEngine.UI;

public class PlayServicesState : MonoBehaviour {
	public GameObject[] signedInGo;
	public GameObject[] signedOutGo;

	// Use this for initialization
	void Start () {
		// When this is true, neither set is touched and both keep their scene state; OnDestroy
		// still unsubscribes, which does nothing for C# event handlers that were never added.
		if (Core.IsAmazon ()) {
			return;
		}

		CollectionEventManager.eventGameServices_onSignInSucceeded += checkState;
		CollectionEventManager.eventGameServices_onSignInCanceled += checkState;
		CollectionEventManager.eventGameServices_onSignInFailed += checkState;

		checkState();
	}

	// The events outlive this object: a later sign-in must not reach it.
	void OnDestroy () {
		CollectionEventManager.eventGameServices_onSignInSucceeded -= checkState;
		CollectionEventManager.eventGameServices_onSignInCanceled -= checkState;
		CollectionEventManager.eventGameServices_onSignInFailed -= checkState;
	}

	private void checkState() {
		bool signedIn = GameServices.isSignedIn();
		foreach(GameObject go in signedInGo) {
			go.SetActive(signedIn);
		}
		foreach(GameObject go in signedOutGo) {
			go.SetActive(!signedIn);
		}
	}
}

/*
 * Keeps the sign-in and sign-out buttons in line with the Google Play Games sign-in state, so
 * exactly one of them is active. Start reads the current state. While the component is enabled,
 * authentication success, authentication failure and sign-out events update the buttons.
 */
using UnityEngine;

public class TPGPGManager : MonoBehaviour {
	public GameObject googleSignOutButton;
	public GameObject googleSignInButton;
	
	private void Start() {
		if (PlayGameServices.isSignedIn()) {
			setUIGoogleSignedIn(true);
		} else {
			setUIGoogleSignedIn(false);
		}
	}
	
	private void OnEnable() {
		GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent += authenticationFailedEvent;
		GPGManager.userSignedOutEvent += userSignedOutEvent;
	}
	
	/// <summary>
	/// Unsubscribing here mirrors OnEnable, so a disabled or destroyed component receives no later
	/// events.
	/// </summary>
	private void OnDisable() {
		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
		GPGManager.userSignedOutEvent -= userSignedOutEvent;		
	}
	
	#region Event Handlers

	void authenticationSucceededEvent( string param )
	{
		Debug.Log( "*************** authenticationSucceededEvent: " + param );
		setUIGoogleSignedIn(true);
	}
	

	void authenticationFailedEvent( string error )
	{
		Debug.Log( "************** authenticationFailedEvent: " + error );
		setUIGoogleSignedIn(false);
	}
	

	void userSignedOutEvent()
	{
		Debug.Log( "*************** userSignedOutEvent" );
		setUIGoogleSignedIn(false);
	}
	
	#endregion
	
	
	/// <summary>
	/// Both button fields must be assigned, because each is used without a null check.
	/// </summary>
	void setUIGoogleSignedIn(bool isSignedIn) {
		googleSignInButton.SetActive(!isSignedIn);
		googleSignOutButton.SetActive(isSignedIn);
	}

	public void updateUI() {
		setUIGoogleSignedIn(PlayGameServices.isSignedIn());
	}
	
	public void updateUI(bool isSignedIn) {
		setUIGoogleSignedIn(isSignedIn);
	}
}

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CreditsAndSwipeControls : MonoBehaviour {

	void Start () 
	{
		// Moves the parent onto the scene's "Canvas" so the whole panel renders in the UI.
		if (this.name == "Back")
		this.transform.parent.SetParent (GameObject.Find ("Canvas").transform);
		if (name == "Text Block Copyright")
		{
			Text myCopyright = GetComponent<Text> ();

			// The version and year come from SplashScreen statics and are read once, at Start.
			myCopyright.text = "TetraGems version " + SplashScreen.MyGameVersion + " Copyright (c) Sam Porter 2013-" + SplashScreen.MyGameYear + "\nTetraGems & Brightleaf Studio are trademarks owned by Sam Porter";
		}
	}

	void Update () 
	{
	
	}
	public void ButtonBack()
	{
		// The main menu is created first, and then this panel is destroyed immediately.
		Instantiate (Resources.Load ("MenuSystem/Main Menu"));
		DestroyImmediate (transform.parent.gameObject);
	}
}

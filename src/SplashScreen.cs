using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class SplashScreen : MonoBehaviour 
{

	public static string MyGameVersion = "0.96";
	public static string MyGameYear = "2016";
	public static string MyUserName { get; set; }
	public static string MyUserHash { get; set; }
	public static int MyGameSettings { get; set; }
	public static string MyDateCreated { get; set; }

	void Awake()
	{   
		//need to default this thing
		PlayerPrefs.EnableEncryption (true);

		//if the user doesn't exist, lets copy over from the OLD storage system 
		if (!PlayerPrefs.HasKey ("UserName") & UnityEngine.PlayerPrefs.HasKey ("UserName")) {

			// Missing old keys read as an empty string or 0 and are copied as such.
			MyDateCreated = UnityEngine.PlayerPrefs.GetString ("DateCreated");
			MyGameSettings = UnityEngine.PlayerPrefs.GetInt ("GameSettings");
			MyUserHash = UnityEngine.PlayerPrefs.GetString ("UserHash");
			MyUserName = UnityEngine.PlayerPrefs.GetString ("UserName");

			PlayerPrefs.SetString ("DateCreated", MyDateCreated);
			PlayerPrefs.SetInt ("GameSettings", MyGameSettings);
			PlayerPrefs.SetString ("UserHash", MyUserHash);
			PlayerPrefs.SetString ("UserName", MyUserName);
			// Persist the encrypted copy before the old storage is wiped below.
			PlayerPrefs.Flush();
		}

		//clear the old storage system
		if (UnityEngine.PlayerPrefs.HasKey ("UserName")) {
			// Wipes every old key, not only the profile ones, whether or not a copy was made
			// above.
			UnityEngine.PlayerPrefs.DeleteAll ();
			UnityEngine.PlayerPrefs.Save ();
		}


	}

	// Use this for initialization
	void Start () 
	{
		// The menu loads on this timer or an earlier key press in Update.
		StartCoroutine(SplashScreenDelay (3));
	}

	void Update()
	{
		if (Input.anyKey && Input.anyKeyDown) {
			LoadMenuSystem ();
		} 
	}

	void LoadMenuSystem()
	{
		SceneManager.LoadScene ("MenuSystem");
	}

	IEnumerator SplashScreenDelay(float seconds) 
	{
		//WaitForSeconds waits for the given seconds, then the menu is loaded.  
		yield return new WaitForSeconds(seconds);

		LoadMenuSystem ();

	}


}

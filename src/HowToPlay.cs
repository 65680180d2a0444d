/*
 * When the object is named Back, Start moves its panel under the Canvas. Its buttons load the main
 * menu or the swipe-controls prefab from Resources and then immediately destroy the current panel.
 */
using UnityEngine;

public class HowToPlay : MonoBehaviour {

	void Start () 
	{
		if (this.name == "Back")
		this.transform.parent.SetParent (GameObject.Find ("Canvas").transform);
		}
	
	void Update () 
	{
	
	}

	public void ButtonBack()
	{
		Instantiate (Resources.Load ("MenuSystem/Main Menu"));
		DestroyImmediate (transform.parent.gameObject);
	}

	public void ButtonSwipeControls()
	{
		Instantiate (Resources.Load ("MenuSystem/Swipe Controls"));
		DestroyImmediate (transform.parent.gameObject);
	}
}

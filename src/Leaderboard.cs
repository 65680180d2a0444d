/*
 * Each frame, fills one of four leaderboard Text columns from the 20 rows of
 * ReadGameData.MyWorldScore, picking the column by the GameObject's name. A Back button replaces
 * the board with the main menu prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Leaderboard : MonoBehaviour {
	Text myText;
	static Dictionary<string,int> dictionary;

	void Start () 
	{
		// Only the Back button moves its parent panel under the object named Canvas.
		if (this.name == "Back")
			this.transform.parent.SetParent (GameObject.Find ("Canvas").transform);
	}

	void Update () 
	{
		// The text is rebuilt from empty every frame, so changes to MyWorldScore show at once.
		string myList = string.Empty; 
		myText = GetComponent<Text>();
		switch (name)
		{
		case "Player List":
			for (int i = 0; i <= 19; i++)
			{
				// Rows whose column 4 is "Y" get one colour tag and, in this list, MyProfileName
				// instead of the stored name; all other rows get the other tag.
				if (ReadGameData.MyWorldScore[i,4] == "Y")
					myList += "<color=#0020C0>";
				else
					myList += "<color=#8000C4>";
				// A stored name of "Profile Name" is shown as anonymous, and this test comes
				// before the "Y" check.
				if (ReadGameData.MyWorldScore[i,0] == "Profile Name")
					myList += "** Anonymous **";
				else if (ReadGameData.MyWorldScore[i,4] == "Y")
					myList += ReadGameData.MyProfileName;
				else
					myList += ReadGameData.MyWorldScore[i,0];
				myList += "</color>\n";
			}
			myText.text = myList;
			break;
		case "Score List":
			for (int i = 0; i <= 19; i++)
			{
				// An empty cell still adds a newline, so the four lists keep their rows lined up.
				if (ReadGameData.MyWorldScore[i,1] != null)
				{
					if (ReadGameData.MyWorldScore[i,4] == "Y")
						myList += "<color=#0020C0>";
					else
						myList += "<color=#8000C4>";
					myList += MiscTools.FormatNumber(ReadGameData.MyWorldScore[i,1])+"</color>\n";
				}
				else
					myList += "\n";
			}
			myText.text = myList;
			break;
		case "Gems List":
			for (int i = 0; i <= 19; i++)
			{
				if (ReadGameData.MyWorldScore[i,2] != null)
				{
					if (ReadGameData.MyWorldScore[i,4] == "Y")
						myList += "<color=#0020C0>";
					else
						myList += "<color=#8000C4>";
					myList += MiscTools.FormatNumber(ReadGameData.MyWorldScore[i,2])+"</color>\n";
				}
				else
					myList += "\n";
			}
			myText.text = myList;
			break;
		case "Date List":
			for (int i = 0; i <= 19; i++)
			{
				if (ReadGameData.MyWorldScore[i,3] != null)
				{
					if (ReadGameData.MyWorldScore[i,4] == "Y")
						myList += "<color=#0020C0>";
					else
						myList += "<color=#8000C4>";
					// Column 3 goes through FormatDate, while columns 1 and 2 go through
					// FormatNumber.
					myList += MiscTools.FormatDate(ReadGameData.MyWorldScore[i,3])+"</color>\n";
				}
				else
					myList += "\n";
			}
			myText.text = myList;
			break;
		}

	}

	public void ButtonBack()
	{
		Instantiate (Resources.Load ("MenuSystem/Main Menu"));
		// DestroyImmediate removes the Back button's panel in the same frame that the menu is
		// created.
		DestroyImmediate (transform.parent.gameObject);
	}
}

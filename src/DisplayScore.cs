using UnityEngine;

public class DisplayScore : MonoBehaviour
{
    // ---------------------------------------------
    // Properties

    public static int MyScore { get; set; }
    public static int MyGems { get; set; }
    public static int MyLevel { get; set; }
    public static int MyNextLevel { get; set;}

    // ---------------------------------------------
    // Unity GameObjects
    
    public tk2dTextMesh textMeshCenter;

    // ---------------------------------------------
    // Local Variables
    
    private string ScoreString = "";
    private string GemString = "";
    private string LevelString = "";

    // ---------------------------------------------
    // Start is called on the frame when a script is enabled just before any of the Update methods are called the first time.

    void Start()
    {
        // Set mutable static variables
        MyScore     = 0;   
        // Statics outlive the scene, so Start resets them for each new game.
        MyGems      = 0;
        MyLevel     = 1;        // Game initially has level 1
        MyNextLevel = 50;       // Level 2 is achieved after 50 gems
    }

    // ---------------------------------------------
    // Update is called every frame, if the MonoBehaviour is enabled.

    void Update() 
    {
        // Adjust music based on level
        if (MyLevel <= 5) {
            // Track 1 for levels 1 to 5, 2 for 6 to 10, 3 above; rewritten every frame.
            MainGame.MyAudioPlaying[1] = 1;
        }
        else if (MyLevel <= 10) {
            MainGame.MyAudioPlaying[1] = 2;
        }
        else {
            MainGame.MyAudioPlaying[1] = 3;
        }

        // ---------------------------------------------
        // Show score near top of playing area

        ScoreString = string.Empty;
        // Padding goes after the score, keeping it left-aligned; gems pad in front instead,
        // keeping them right-aligned.
        ScoreString += MiscTools.FormatNumber(MyScore.ToString());

        // Make the strings have equal length for alignment purposes
        if (MyScore <     100000) ScoreString += " ";
        if (MyScore <      10000) ScoreString += " ";
        if (MyScore <        100) ScoreString += " ";
        if (MyScore <         10) ScoreString += " ";

        // ---------------------------------------------
        // Fill string for displaying score and gems at top of play area

        if (MyNextLevel <= MyGems) {
            // Next level achieved
            MyNextLevel += (MyLevel + 2) * 25;      // e.g. 50, 125, 225, 350, etc
            // Must come after the threshold update, which uses the old level: at level 1, 50 +
            // 3*25 = 125 gems for level 3. At most one level is gained per frame.
            MyLevel++;
        }

        LevelString = string.Empty;
        if (MyLevel < 10) LevelString += " ";       // Make the strings have equal length for alignment purposes
        LevelString += MyLevel;

        // ---------------------------------------------
        // Fill string for displaying number of gems

        GemString = string.Empty;

        // Make the strings have equal length for alignment purposes
        if (MyGems <     100000) GemString += " ";
        if (MyGems <      10000) GemString += " ";
        if (MyGems <        100) GemString += " ";
        if (MyGems <         10) GemString += " ";

        // Format gems value
        GemString += MiscTools.FormatNumber(MyGems.ToString());

        // ---------------------------------------------
        // Combine
        this.textMeshCenter.text = string.Format("Score " + ScoreString + "  " + GemString + " Gems" + "\n" + "Level " + LevelString);
        // tk2dTextMesh shows the new text only after Commit.
        this.textMeshCenter.Commit();
    }
}

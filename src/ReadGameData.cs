using UnityEngine;

/// <summary>
/// Reads the saved game data for the menu: the profile name and, once a game has been saved, the
/// player's own leaderboard row.
/// </summary>
public class ReadGameData : MonoBehaviour
{
    /// <summary>
    /// Twenty rows of name, score, gems, date and "Y" for the player's own row.
    /// </summary>
    public static string[,] MyWorldScore { get; set; } = new string[20, 5];

    public static string MyProfileName { get; set; }

    private void Awake()
    {
        PreviewLabs.PlayerPrefs.EnableEncryption(true);

        MyWorldScore = new string[20, 5];
        MyProfileName = PreviewLabs.PlayerPrefs.GetString("UserName");

        if (PreviewLabs.PlayerPrefs.HasKey("LastScore"))
        {
            MyWorldScore[0, 0] = MyProfileName;
            MyWorldScore[0, 1] = PreviewLabs.PlayerPrefs.GetInt("LastScore").ToString();
            MyWorldScore[0, 2] = PreviewLabs.PlayerPrefs.GetInt("LastGems").ToString();
            MyWorldScore[0, 3] = PreviewLabs.PlayerPrefs.GetString("LastScoreDate");
            MyWorldScore[0, 4] = "Y";
        }
    }
}

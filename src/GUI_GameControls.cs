using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Immediate-mode touch controls redrawn on every OnGUI call; the buttons only set static flags on
/// MainGame and TetrisObject for other code to act on.
/// </summary>
public class GUI_GameControls : MonoBehaviour
{
    // ---------------------------------------------
    // GUI Controls

    // Textures
    public Texture2D iconDown;
    public Texture2D iconLeft;
    public Texture2D iconRight;
    public Texture2D iconRotL;
    public Texture2D iconRotR;
    public Texture2D iconPause;

    // Menu pause and resume
    public Texture2D menuResume;
    public Texture2D menuExit;
    public Texture2D menuEmptyBar;

    // ---------------------------------------------
    // Local Variables

    private GUIStyle myStyle;      // Style for buttons
    /// <summary>
    /// Screen width over 600, capped at 2 with no lower bound: a 1080-pixel-wide screen gives 1.8,
    /// so an 80-unit button is 144 pixels. The 5 and 10 pixel gaps in the rects do not scale.
    /// </summary>
    private float myGUIScale;      // GUI scale

    // ---------------------------------------------
    // Start is called on the frame when a script is enabled just before any of the Update methods are called the first time.

    void Start()
    {
        // Attempt to scale depending on screen width
        myGUIScale = Screen.width / 600f;

        // Maximum scaling
        if (myGUIScale > 2)
            myGUIScale = 2;

        // ---------------------------------------------
        // Set style for the GUI

        myStyle = new GUIStyle();
        myStyle.alignment = TextAnchor.MiddleCenter;
        // Font size follows the scale on each OnGUI call: 30 at scale 1, 60 at the cap.
        myStyle.fontStyle = FontStyle.Bold;
    }

    // ---------------------------------------------
    // OnGui is called for rendering and handling GUI events

    void OnGUI()
    {
        // GUI Style text
        myStyle.fontSize = (int)(30 * myGUIScale);

        // ---------------------------------------------
        // Game PAUSED or GAME OVER

        if (MainGame.GameState == GameStates.GamePaused) {
            // ---------------------------------------------
            // Resume Game when game is paused
            if (GUI.Button(new Rect((Screen.width / 2) - (128 * myGUIScale), (Screen.height / 2) + (100 * myGUIScale), (256 * myGUIScale), (64 * myGUIScale)), menuResume, myStyle)) {
                // Both the flag and the state must change; the control buttons check the flag, the
                // menus check the state.
                MainGame.MyGamePauze = false;       // Remove pause
                MainGame.GameState = GameStates.GameInProgress; // Set game progress state
            }

            // Exit Game
            if (GUI.Button(new Rect((Screen.width / 2) - (40 * myGUIScale), Screen.height - (180 * myGUIScale), (80 * myGUIScale), (80 * myGUIScale)), menuExit, myStyle)) {
                // Exit from pause loads the menu scene directly; exit after game over goes through
                // HandleGameOver.
                SceneManager.LoadScene("MenuSystem");
            }
        }

        // ---------------------------------------------

        if (MainGame.GameState == GameStates.GameOver) {
            // Exit Game
            if (GUI.Button(new Rect((Screen.width / 2) - (40 * myGUIScale), Screen.height - (180 * myGUIScale), (80 * myGUIScale), (80 * myGUIScale)), menuExit, myStyle)) {
                MainGame.HandleGameOver();
            }
        }

        // ---------------------------------------------
        // Control buttons that blacken when the game is paused

        if (MainGame.MyGameOver || MainGame.MyGamePauze) {
            // Set after the menus so only the control buttons below are tinted; they still take
            // clicks, which the checks inside ignore.
            GUI.color = new Color32(0, 0, 0, 128);      // Alter the alpha to darken button images
        }

        // ---------------------------------------------
        // Game Pause

        if (GUI.Button(new Rect((5 * myGUIScale) + 5, 120 * myGUIScale, (80 * myGUIScale), (80 * myGUIScale)), iconPause, myStyle)) {
            // ---------------------------------------------
            // Game paused

            if (!MainGame.MyGameOver && !MainGame.MyGamePauze) {
                // Pressing again while paused does nothing.
                MainGame.MyGamePauze = true;
            }
        }

        // ---------------------------------------------
        // Go down with blocks

        if (GUI.Button(new Rect((90 * myGUIScale) + 10, Screen.height - (85 * myGUIScale) - 5, (80 * myGUIScale), (80 * myGUIScale)), iconDown, myStyle)) {
            // ---------------------------------------------
            // Move the object down faster

            if (!MainGame.MyGameOver && !MainGame.MyGamePauze ) {
                // Toggles between slow (1) and fast (8); any value other than 1 returns to slow.
                // Both down buttons share this speed.
                if (TetrisObject.MyBlockDrop == 1) {                // Slow
                    TetrisObject.MyBlockDrop = 8;                   // Fast
                }
                else {                                              // Fast
                    TetrisObject.MyBlockDrop = 1;                   // Slow
                }
            }
        }

        // ---------------------------------------------
        // Move block to the left

        if (GUI.Button(new Rect((5 * myGUIScale) + 5, Screen.height - (125 * myGUIScale), (80 * myGUIScale), (80 * myGUIScale)), iconLeft, myStyle)) {
            // ---------------------------------------------
            // Move busy object to the left

            if (!MainGame.MyGameOver && !MainGame.MyGamePauze ) {
                // One press requests one step; right uses 1.
                TetrisObject.MyMoveObject = -1;
            }
        }

        // ---------------------------------------------
        // Rotate Block LEFT

        if (GUI.Button(new Rect((90 * myGUIScale) + 10, Screen.height - (170 * myGUIScale) - 10, (80 * myGUIScale), (80 * myGUIScale)), iconRotL, myStyle)) {
            // ---------------------------------------------
            // Rotate object to the left

            if (!MainGame.MyGameOver && !MainGame.MyGamePauze ) {
                // Left rotation is -1, right is 1.
                TetrisObject.MyRotateObject = -1;
            }
        }

        // ---------------------------------------------
        // Go down with blocks

        if (GUI.Button(new Rect(Screen.width - (170 * myGUIScale) - 10, Screen.height - (85 * myGUIScale) - 5, (80 * myGUIScale), (80 * myGUIScale)), iconDown, myStyle)) {
            // ---------------------------------------------
            // Move the object down faster

            if (!MainGame.MyGameOver && !MainGame.MyGamePauze )  {
                // Same toggle as the left down button; change both together.
                if (TetrisObject.MyBlockDrop == 1) {                // Slow
                    TetrisObject.MyBlockDrop = 8;                   // Fast
                }
                else {                                              // Fast
                    TetrisObject.MyBlockDrop = 1;                   // Slow
                }
            }
        }

        // ---------------------------------------------
        // Move block to the right

        if (GUI.Button(new Rect(Screen.width - (85 * myGUIScale) - 5, Screen.height - (125 * myGUIScale), (80 * myGUIScale), (80 * myGUIScale)), iconRight, myStyle)) {
            // ---------------------------------------------
            // Move busy object to the right

            if (!MainGame.MyGameOver && !MainGame.MyGamePauze ) {
                TetrisObject.MyMoveObject = 1;
            }
        }

        // ---------------------------------------------
        // Rotate Block RIGHT

        if (GUI.Button(new Rect(Screen.width - (170 * myGUIScale) - 10, Screen.height - (170 * myGUIScale) - 10, (80 * myGUIScale), (80 * myGUIScale)), iconRotR, myStyle)) {
            // ---------------------------------------------
            // Rotate object to the right

            if (!MainGame.MyGameOver && !MainGame.MyGamePauze )  {
                TetrisObject.MyRotateObject = 1;
            }
        }
    }
}

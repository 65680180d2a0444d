/*
 * Runs the playing field. On load it resets the board, the piece preview and the score, then reads
 * saved settings to pick the grid, frame and audio. Each fixed tick it applies pending audio
 * requests, turns drag gestures into TetrisObject's static move, rotate and drop fields, and dims
 * the field and spawns a menu overlay while paused or over. Other scripts steer it through the
 * static arrays and flags here, and FixedUpdate compares each request with what it last applied.
 * Start relies on the settings that Awake loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainGame : MonoBehaviour
{
    //indexes [0=track playing,1=track requested]
    private static int[] myAudioPlaying = new int[2];

    //indexes [0=volume,1=second audio setting,2=volume last applied]
    private static float[] myAudioSettings = new float[3];

    /// <summary>
    /// Bit field read from saved prefs in Awake; this class tests bits 2, 4 and 5, and NextGem and
    /// NextTetris test bits 1 and 0.
    /// </summary>
    public static int MyGameSettings { get; set; }

    public static int[] MyAudioPlaying
    {
        get { return myAudioPlaying; }
        set { myAudioPlaying = value; }
    }

    public static float[] MyAudioSettings
    {
        get { return myAudioSettings; }
        set { myAudioSettings = value; }
    }

    public static float ShiftX { get; set; }

    public static float ShiftY { get; set; }

    //    51 = Playing field normal
    //    53 = Playing field paused
    //    55 = Playing field game over


    public static byte GameState { get; set; }

    public static bool MyGameOver { get; set; }

    public static bool MyGamePauze { get; set; }


    private void Awake()
    {

        // Integer division gives ShiftX 320 and ShiftY 410.
        ShiftX = 640 / 2;
        ShiftY = 800 / 2 + 10;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = true;




        // Called before the GetInt below, so the settings read happens with encryption switched
        // on.
        PreviewLabs.PlayerPrefs.EnableEncryption(true);


        // Requests audio source 1 as the starting track.
        MyAudioPlaying[1] = 1;
        StartNewGame();

        GameState = GameStates.GameInProgress;

        MyGameSettings = PreviewLabs.PlayerPrefs.GetInt("GameSettings");


        if ((MiscTools.CheckBit(MyGameSettings, 2)))
        {
            MyGrid.SetSprite(1);
        }
        else
        {
            MyGrid.SetSprite(2);

        }
        if (MyFrame.spriteId == 2)
        {
            MyFrame.SetSprite(0);
        }

        MyGamePauze = false;
        MyGameOver = false;

    }

    private void Start()
    {
        // 255 indexes no source, so on the first tick AudioChange stops nothing and only starts
        // the requested track, e.g. 255 against 1 plays myAudio[1] looping.
        MyAudioPlaying[0] = 255;

        if ((MiscTools.CheckBit(MyGameSettings, 4)))
        {
            MyAudioSettings[0] = 1;
        }
        else
        {
            MyAudioSettings[0] = 0;
        }

        if ((MiscTools.CheckBit(MyGameSettings, 5)))
        {
            MyAudioSettings[1] = 1;
        }
        else
        {
            MyAudioSettings[1] = 0;
        }

        // Recording the applied volume here keeps FixedUpdate from applying the same value again
        // on its first tick.
        MyAudioSettings[2] = MyAudioSettings[0];
        AudioVolume(MyAudioSettings[0]);
    }

    private void FixedUpdate()
    {
        // Other scripts change the volume by writing slot 0, and sources are touched only when it
        // differs from the last applied value.
        if (MyAudioSettings[0] != MyAudioSettings[2])
        {
            MyAudioSettings[2] = MyAudioSettings[0];
            AudioVolume(MyAudioSettings[0]);
        }


        // AudioChange must run before slot 0 is updated, because it reads slot 0 to find the track
        // to stop.
        if (MyAudioPlaying[0] != MyAudioPlaying[1])
        {
            AudioChange(MyAudioPlaying[1]);
            MyAudioPlaying[0] = MyAudioPlaying[1];
        }

        // Controls are read only while neither paused nor over; otherwise the grid and frame turn
        // half-transparent black.
        if ((!MyGamePauze) & (!MyGameOver))
        {
            MyGrid.color = new Color32(255, 255, 255, 255);
            MyFrame.color = new Color32(255, 255, 255, 255);
            GetGameControls();
            GameState = GameStates.GameInProgress;
        }
        else
        {

            MyGrid.color = new Color32(0, 0, 0, 128);
            MyFrame.color = new Color32(0, 0, 0, 128);
            if (MyGamePauze)
            {
                // GameState still holds the previous tick's value, so the menu and its text spawn
                // once on entering pause. Unpausing resets GameState to in progress, so the next
                // pause spawns a new pair, and OptionMenu and OptionMenuText remove their copies
                // when the pause clears.
                if (GameState != GameStates.GamePaused)
                {
                    // The menu sits half the camera's native width and half its native height plus
                    // 100 from this object, at depth 12, and the text sits 10 left of and 20 below
                    // it.
                    Instantiate(myOptionsMenu, transform.position + new Vector3(myCamera.nativeResolutionWidth / 2, myCamera.nativeResolutionHeight / 2 + 100, 12), myOptionsMenu.transform.rotation);
                    Instantiate(myMenuText, transform.position + new Vector3(myCamera.nativeResolutionWidth / 2 - 10, myCamera.nativeResolutionHeight / 2 + 80, 12), myMenuText.transform.rotation);
                }
                GameState = GameStates.GamePaused;
            }
            else
            {
                // Going straight from pause to game over also spawns a fresh pair, because
                // GameState changes.
                if (GameState != GameStates.GameOver)
                {
                    Instantiate(myOptionsMenu, transform.position + new Vector3(myCamera.nativeResolutionWidth / 2, myCamera.nativeResolutionHeight / 2 + 100, 12), myOptionsMenu.transform.rotation);
                    Instantiate(myMenuText, transform.position + new Vector3(myCamera.nativeResolutionWidth / 2 - 10, myCamera.nativeResolutionHeight / 2 + 80, 12), myMenuText.transform.rotation);
                }
                GameState = GameStates.GameOver;
            }

        }
    }

    public TetrisObject myTetrisObject;
    public tk2dSprite myOptionsMenu;
    public tk2dTextMesh myMenuText;
    public tk2dSprite MyFrame;
    public tk2dSprite MyGrid;
    /// <summary>
    /// AudioVolume and AudioChange index 0 to 3, so all four sources must be assigned.
    /// </summary>
    public AudioSource[] myAudio = new AudioSource[4];
    public tk2dCamera myCamera;

    //move on with or without swipe
    private Vector3 StartMousePos;
    /// <summary>
    /// Point where the last gesture fired; it equals StartMousePos until a gesture fires in the
    /// current drag.
    /// </summary>
    private Vector3 LastMousePos;
    /// <summary>
    /// Ticks left before the same sideways move may repeat; it counts down once per MouseDrag call.
    /// </summary>
    private byte MoveDelay;
    /// <summary>
    /// Last gesture: 1 left, 2 right, 3 clockwise, 4 counter clockwise, 0 none or a drop.
    /// </summary>
    private byte LastMove;
    private byte PreviousMove;

    //set the volume of all audio sources
    private void AudioVolume(float volume)
    {
        for (int i = 0; i <= 3; i++)
        {
            myAudio[i].volume = volume;
        }
    }

    //change playing audio!
    public void AudioChange(int play)
    {
        // Stops the source that slot 0 marks as playing and starts source play looping at the
        // current volume; a play value outside 0 to 3 only stops the current one.
        for (int i = 0; i <= 3; i++)
        {
            if (i == MyAudioPlaying[0])
            {
                myAudio[i].Stop();
                myAudio[i].loop = false;
            }

            if (i == play)
            {
                myAudio[play].Play();
                myAudio[play].loop = true;
                myAudio[play].volume = MyAudioSettings[0];
            }
        }
    }

    // A press is seen for one rendered frame only, which a fixed-step tick may skip, so it also
    // sets the swipe's start here.
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            MouseButtonDown();
        }
    }

    /// <summary>
    /// A press only starts a swipe, so just a button still held on a later tick is read as a drag.
    /// </summary>
    private void GetGameControls()
    {

        //mouse / touch input
        if (Input.GetMouseButtonDown(0))
        {
            LastMousePos = new Vector3(0, 0, 0);
            MouseButtonDown();
        }
        else if ((!Input.GetMouseButtonDown(0)) && (Input.GetMouseButton(0)))
        {
            MouseDrag();
        }



    }

    /// <summary>
    /// Static so other scripts can end the round. Scores are saved only on game over, but the menu
    /// scene loads either way, so leaving from pause keeps the old saved score.
    /// </summary>
    public static void HandleGameOver()
    {
        if (MyGameOver)
        {
            PreviewLabs.PlayerPrefs.SetInt("LastScore", DisplayScore.MyScore);
            PreviewLabs.PlayerPrefs.SetInt("LastGems", DisplayScore.MyGems);
            PreviewLabs.PlayerPrefs.SetString("LastScoreDate", System.DateTime.UtcNow.ToString("yyyy-MM-dd"));
            PreviewLabs.PlayerPrefs.Flush();
        }
        SceneManager.LoadScene("MenuSystem");
    }

    #region "Mouse Events"

    /// <summary>
    /// Starts a swipe at the press point with no gesture recorded, so any first gesture may fire.
    /// </summary>
    private void MouseButtonDown()
    {
        StartMousePos = Input.mousePosition;
        LastMousePos = StartMousePos;
        LastMove = 0;
    }

    private void MouseDrag()
    {
        Vector3 currentMousePos;
        float x, y;
        // The swipe threshold is 15% of screen width, and a straight swipe may stray off its axis
        // by half of it, so on a 1080-pixel screen these are 162 and 81 pixels.
        float swipeThreshold = Screen.width * 0.15f;
        float swipeTolerance = swipeThreshold / 2f;

        // When TetrisBitsHandler has raised this flag, the origin moves to the current point and
        // the delay and last gesture are cleared, so a held drag starts over from here.
        if (TetrisBitsHandler.CreateControls)
        {
            StartMousePos = Input.mousePosition;
            LastMousePos = StartMousePos;
            MoveDelay = 0;
            LastMove = 0;
            x = 0;
            y = 0;
            TetrisObject.MyBlockDrop = 1;
            TetrisBitsHandler.CreateControls = false;
        }

        currentMousePos = Input.mousePosition;

        if (Vector3.Distance(currentMousePos, LastMousePos) > swipeThreshold)
        {
            // After a completed gesture, a further move of more than swipeThreshold rebases the swipe
            // origin to where that gesture fired, so one drag can chain several moves.
            if (LastMousePos != StartMousePos)
            {
                StartMousePos = LastMousePos;
            }
        }

        // Unity screen y grows upward, so y > 0 means the finger moved up.
        x = currentMousePos.x - StartMousePos.x;
        y = currentMousePos.y - StartMousePos.y;
        //rotate clockwise
        if ((x > 0) && (y > 0) && (Mathf.Abs(x) > swipeThreshold) && (Mathf.Abs(y) > swipeThreshold))
        {
            // Repeating the same turn needs another gesture or a new press in between, since
            // LastMove stays 3.
            if (LastMove != 3)
            {
                TetrisObject.MyRotateObject = 1;
                MoveDelay = 15;
                LastMove = 3;
                LastMousePos = currentMousePos;
            }
        }
        //rotate conter clockwise
        else if ((x < 0) && (y > 0) && (Mathf.Abs(x) > swipeThreshold) && (Mathf.Abs(y) > swipeThreshold))
        {
            if (LastMove != 4)
            {
                TetrisObject.MyRotateObject = -1;
                MoveDelay = 15;
                LastMove = 4;
                LastMousePos = currentMousePos;
            }
        }

        //move right
        else if ((x > 0) && (Mathf.Abs(x) > swipeThreshold) && (Mathf.Abs(y) < swipeTolerance))
        {
            // Held past the threshold, the move repeats: MoveDelay is set to 15 and cut to 14 in
            // the same call, reaches 0 fourteen calls later, and the sixteenth call fires again;
            // reversing direction fires at once.
            if ((MoveDelay == 0) || (LastMove != 2))
            {
                TetrisObject.MyMoveObject = 1;
                MoveDelay = 15;
                LastMove = 2;
                LastMousePos = currentMousePos;
            }
        }
        //move left
        else if ((x < 0) && (Mathf.Abs(x) > swipeThreshold) && (Mathf.Abs(y) < swipeTolerance))
        {
            if ((MoveDelay == 0) || (LastMove != 1))
            {
                TetrisObject.MyMoveObject = -1;
                MoveDelay = 15;
                LastMove = 1;
                LastMousePos = currentMousePos;
            }
        }
        //drop slow
        else if ((y > 0) && (Mathf.Abs(y) > swipeThreshold) && (Mathf.Abs(x) < swipeTolerance))
        {
            // Drops set no delay and clear LastMove, so they fire on every tick the finger stays
            // in the zone and allow any rotation again.
            TetrisObject.MyBlockDrop = 1;
            LastMousePos = currentMousePos;
            LastMove = 0;

        }
        //drop fast
        else if ((y < 0) && (Mathf.Abs(y) > swipeThreshold) && (Mathf.Abs(x) < swipeTolerance))
        {
            TetrisObject.MyBlockDrop = 8;
            LastMousePos = currentMousePos;
            LastMove = 0;
        }

        if (MoveDelay > 0)
        {
            MoveDelay--;
        }
    }
    #endregion

    /// <summary>
    /// Clears all 12 by 18 cells with their six values and the five preview rows, then makes the
    /// first piece and resets the score to level 1 with the next level at 50.
    /// </summary>
    private void StartNewGame()
    {
        //clear the playfield
        for (sbyte y = 17; y >= 0; y--)
        {
            for (sbyte x = 0; x <= 11; x++)
            {
                TetrisBitsHandler.PlayField[x, y, 0] = 0;
                TetrisBitsHandler.PlayField[x, y, 1] = 0;
                TetrisBitsHandler.PlayField[x, y, 2] = 0;
                TetrisBitsHandler.PlayField[x, y, 3] = 0;
                TetrisBitsHandler.PlayField[x, y, 4] = 0;
                TetrisBitsHandler.PlayField[x, y, 5] = 0;
            }

        }
        for (int i = 0; i <= 4; i++)
        {
            TetrisObject.MyNextObject[i, 0] = 0;
            TetrisObject.MyNextObject[i, 1] = 0;
            TetrisObject.MyNextObject[i, 2] = 0;
            TetrisObject.MyNextObject[i, 3] = 0;
            TetrisObject.MyNextObject[i, 4] = 0;
        }

        TetrisObject.CreateNewObject();
        // The new scene's piece starts unturned, so a turn left from the last round must not be
        // undone on it.
        TetrisObject.MyBlockRotate = 0;

        DisplayScore.MyScore = 0;
        DisplayScore.MyGems = 0;
        DisplayScore.MyLevel = 1;
        DisplayScore.MyNextLevel = 50;
    }
}

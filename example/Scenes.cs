// The start's part of the engine: it builds each scene's objects and the Resources prefabs as the
// engine would load them from the scene files (which are not part of this code), wiring every
// field that a script reads and never sets. The tests load these same scenes.
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        // The screen is 640 by 960 pixels, while the game camera below uses a 640 by 800 native
        // resolution.
        Screen.width = 640;
        Screen.height = 960;
        Engine.RegisterScene("SplashScreen", BuildSplashScreen);
        Engine.RegisterScene("MenuSystem", BuildMenuSystem);
        Engine.RegisterScene("Game", BuildGame);
        Engine.RegisterPrefab("MenuSystem/Main Menu", () => new GameObject("Main Menu"));
        // Each prefab is built only when Resources.Load first asks for its path. The Leaderboard
        // panel holds four text columns and a Back button, and each of the five carries its own
        // Leaderboard script.
        Engine.RegisterPrefab("MenuSystem/Leaderboard", () => Panel("Leaderboard", Column<Leaderboard>("Player List"), Column<Leaderboard>("Score List"), Column<Leaderboard>("Gems List"), Column<Leaderboard>("Date List"), Button<Leaderboard>("Back")));
        Engine.RegisterPrefab("MenuSystem/Credits", () => Panel("Credits", Column<CreditsAndSwipeControls>("Text Block Copyright"), Button<CreditsAndSwipeControls>("Back")));
        Engine.RegisterPrefab("MenuSystem/How To Play", () => Panel("How To Play", Button<HowToPlay>("Back"), Button<HowToPlay>("Swipe Controls")));
        Engine.RegisterPrefab("MenuSystem/Swipe Controls", () => Panel("Swipe Controls", Button<CreditsAndSwipeControls>("Back")));
    }

    public static void BuildSplashScreen()
    {
        new GameObject("SplashScreen").AddComponent<SplashScreen>();
    }

    public static void BuildMenuSystem()
    {
        new GameObject("Canvas");
        // The copy is named "Main Menu(Clone)". Because the scene is still being built, its Awake
        // waits until LoadScene has finished building, together with ReadGameData's.
        Object.Instantiate(Resources.Load("MenuSystem/Main Menu"));
        new GameObject("ReadGameData").AddComponent<ReadGameData>();
    }

    public static void BuildGame()
    {
        tk2dCamera camera = new GameObject("Main Camera").AddComponent<tk2dCamera>();
        camera.nativeResolutionWidth = 640;
        camera.nativeResolutionHeight = 800;

        GameObject music = new GameObject("Music");
        // All four tracks sit on one object, each with its own clip, and MainGame receives them as
        // an array in this order.
        AudioSource[] tracks = new AudioSource[4];
        for (int i = 0; i < 4; i++)
        {
            tracks[i] = music.AddComponent<AudioSource>();
            tracks[i].clip = new AudioClip("Track " + i);
        }

        tk2dSprite optionsMenu = Sprite("OptionsMenu", new Vector3(320, 500, 12));
        optionsMenu.gameObject.AddComponent<OptionMenu>();
        GameObject menuTextObject = new GameObject("OptionsMenuText");
        menuTextObject.transform.position = new Vector3(310, 480, 12);
        tk2dTextMesh menuText = menuTextObject.AddComponent<tk2dTextMesh>();
        menuTextObject.AddComponent<OptionMenuText>();

        // The gem and tile sprites at the origin are templates. The piece gets the gem, and
        // TetrisBitsHandler gets the tile.
        tk2dSprite gem = Sprite("Gem", Vector3.zero);
        gem.gameObject.AddComponent<GemHandler>().myObject = gem;
        tk2dSprite tile = Sprite("TetrisBit", Vector3.zero);
        tile.gameObject.AddComponent<TetrisBits>().myObject = tile;
        TetrisBitsHandler bitsHandler = new GameObject("TetrisBitsHandler").AddComponent<TetrisBitsHandler>();
        bitsHandler.myTetrisBit = tile;

        // The piece sprites' sizes, by piece number, follow from the gem offsets in
        // TetrisObject.AlignNewObject.
        tk2dSprite piece = Sprite("TetrisObject", new Vector3(640, 757, 0));
        // There are seven sizes, indexed by piece number 0 to 6.
        piece.Collection.spriteSizes = new[]
        {
            new Vector3(32, 128, 0), new Vector3(96, 64, 0), new Vector3(64, 96, 0), new Vector3(96, 64, 0),
            new Vector3(64, 64, 0), new Vector3(64, 96, 0), new Vector3(96, 64, 0),
        };
        TetrisObject tetrisObject = piece.gameObject.AddComponent<TetrisObject>();
        tetrisObject.myGem = gem;
        tetrisObject.myTetrisBitsHandler = bitsHandler;

        MainGame mainGame = new GameObject("MainGame").AddComponent<MainGame>();
        // The frame and grid share the centre (320, 400), with the grid at z 19, one step in front
        // of the frame at z 20.
        mainGame.MyFrame = Sprite("Frame", new Vector3(320, 400, 20));
        mainGame.MyGrid = Sprite("Grid", new Vector3(320, 400, 19));
        mainGame.myOptionsMenu = optionsMenu;
        mainGame.myMenuText = menuText;
        mainGame.myAudio = tracks;
        mainGame.myCamera = camera;
        mainGame.myTetrisObject = tetrisObject;

        GameObject grid = new GameObject("GridHandler");
        grid.AddComponent<AudioSource>();
        // GridHandler's object carries an AudioSource of its own, next to the GemCrush clip.
        grid.AddComponent<GridHandler>().GemCrush = new AudioClip("GemCrush");

        GameObject score = new GameObject("Score");
        // DisplayScore writes into the text mesh on its own object.
        score.AddComponent<DisplayScore>().textMeshCenter = score.AddComponent<tk2dTextMesh>();

        new GameObject("GUI").AddComponent<GUI_GameControls>();

        for (int slot = 1; slot <= 4; slot++)
        {
            // The four preview slots stand at y 630, 500, 370 and 240.
            float y = 760 - slot * 130;
            tk2dSprite next = Sprite("NextTetris" + slot, new Vector3(585, y, 1));
            next.gameObject.AddComponent<NextTetris>().myObject = next;
            for (int cell = 1; cell <= 4; cell++)
            {
                // Each slot has four gem sprites at the same position as its piece sprite but at z
                // 0, named by slot then cell. For example, slot 2 cell 3 is "NextGem23".
                tk2dSprite nextGem = Sprite("NextGem" + slot + cell, new Vector3(585, y, 0));
                nextGem.gameObject.AddComponent<NextGem>().myObject = nextGem;
            }
        }
    }

    /// <summary>The screen as text: the scene, every committed text with its object's name, then
    /// in the menus every live object (with its parent), in the game the piece, the next-piece
    /// previews' and the grid's sprite ids, and the field, rows 17 down to 0, each cell its tile
    /// and its gem.</summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder("screen: " + Engine.SceneName + "\n");
        foreach (GameObject live in Engine.LiveObjects)
        {
            tk2dTextMesh mesh = live.GetComponent<tk2dTextMesh>();
            Text uiText = live.GetComponent<Text>();
            // A tk2dTextMesh takes precedence over a UI Text, and only its committed text is
            // shown. Trailing white space is dropped, and empty texts are skipped.
            string shown = mesh != null ? mesh.CommittedText : uiText != null ? uiText.text : null;
            if (shown != null) shown = shown.TrimEnd();
            // Lines after the first are indented four spaces so they stay under their object.
            if (!string.IsNullOrEmpty(shown)) screen.Append("text " + live.name + ": " + shown.Replace("\n", "\n    ") + "\n");
        }
        if (Engine.SceneName != "Game")
        {
            foreach (GameObject live in Engine.LiveObjects)
            {
                // Objects are listed in the order they came alive, with the parent's name where
                // there is one.
                screen.Append("object " + live.name + (live.transform.parent != null ? " in " + live.transform.parent.name : "") + "\n");
            }
            return screen.ToString();
        }
        // The falling piece is read from TetrisObject's static fields, not from any sprite.
        Vector3 position = TetrisObject.MyBlockPos;
        screen.Append("piece " + TetrisObject.MyBlock + " turned " + TetrisObject.MyBlockRotate + " at (" + position.x + ", " + position.y + ")\n");
        for (int slot = 1; slot <= 4; slot++)
        {
            screen.Append("next " + slot + " piece " + SpriteId("NextTetris" + slot) + " gems");
            for (int cell = 1; cell <= 4; cell++) screen.Append(" " + SpriteId("NextGem" + slot + cell));
            screen.Append('\n');
        }
        screen.Append("grid " + SpriteId("Grid") + "\n");
        for (int y = 17; y >= 0; y--)
        {
            // The row number is padded to two characters so the columns line up from row 9 down to
            // row 0.
            screen.Append(y.ToString().PadLeft(2));
            for (int x = 0; x <= 11; x++)
            {
                // Each cell prints two characters, the tile layer then the gem layer. For example,
                // tile 3 with no gem prints "3.".
                screen.Append(' ').Append(Cell(TetrisBitsHandler.PlayField[x, y, 0])).Append(Cell(TetrisBitsHandler.PlayField[x, y, 1]));
            }
            screen.Append('\n');
        }
        return screen.ToString();
    }

    // '.' empty, a digit for a piece (tiles) or colour (gems) plus one, 'g' a grey loose tile,
    // '*' a cell reserved (128 and up) for something falling into it, '#' another tile sprite.
    private static char Cell(byte value)
    {
        // Worked values: 0 gives '.', 4 gives '4', 28 gives 'g' and 130 gives '*'. Values 10 to 27
        // and 29 to 127 give '#'.
        return value == 0 ? '.' : value <= 9 ? (char)('0' + value) : value == 28 ? 'g' : value >= 128 ? '*' : '#';
    }

    private static int SpriteId(string name)
    {
        // The name must belong to a live object carrying a tk2dSprite. BuildGame creates every
        // name that Show asks for here.
        return GameObject.Find(name).GetComponent<tk2dSprite>().spriteId;
    }

    private static tk2dSprite Sprite(string name, Vector3 position)
    {
        GameObject sprite = new GameObject(name);
        sprite.transform.position = position;
        return sprite.AddComponent<tk2dSprite>();
    }

    private static GameObject Panel(string name, params GameObject[] children)
    {
        GameObject panel = new GameObject(name);
        // Prefab objects are built outside the live scene, so the panel and its children become
        // live only when a copy is made.
        foreach (GameObject child in children) child.transform.SetParent(panel.transform);
        return panel;
    }

    private static GameObject Column<T>(string name) where T : MonoBehaviour, new()
    {
        GameObject column = new GameObject(name);
        // The Text is added before the script, so a copy also attaches them in this order.
        column.AddComponent<Text>();
        column.AddComponent<T>();
        return column;
    }

    private static GameObject Button<T>(string name) where T : MonoBehaviour, new()
    {
        GameObject button = new GameObject(name);
        // A button has no Text, so Show lists it but prints no text for it.
        button.AddComponent<T>();
        return button;
    }
}

/*
 * Xunit tests that drive the game end to end through the Play helper and the stub Engine. Each
 * test loads a scene or seeds a store, feeds taps, swipes, key presses or queued pieces, runs
 * frames, and then checks several things: the statics of the game's classes, sprite ids, committed
 * text and the audio lines the stubs print. Two stores are checked on disk: the engine's plain
 * key=value PlayerPrefs file and the encrypted PreviewLabs store. Values are read back after
 * Play.Restart. The game state is static fields on TetrisObject, DisplayScore, MainGame and
 * TetrisBitsHandler, so every test except the purchase test begins with Play.Load or
 * Play.FreshStores before touching them.
 */
using System;
using System.IO;
using GoogleMobileAds.Android;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, run through the start's own scenes and commands.</summary>
public class JobTests
{
    [Fact]
    public void SplashMovesTheOldProfileIntoTheEncryptedStoreAndOpensTheMenu()
    {
        Play.FreshStores();
        // Writes the old profile straight into the engine's plain file, so the splash scene finds
        // it there when it loads.
        File.WriteAllLines(UnityEngine.PlayerPrefs.FilePath, new[] { "UserName=Sam", "UserHash=h4sh", "GameSettings=21", "DateCreated=2016-03-01" });
        Engine.LoadScene("SplashScreen");

        // After the splash loads, the key is gone from the engine store and its file is empty.
        // None of the old names or values appears as plain text in the encrypted store's file.
        Assert.False(UnityEngine.PlayerPrefs.HasKey("UserName"));
        Assert.Equal("", File.ReadAllText(UnityEngine.PlayerPrefs.FilePath).Trim());
        string stored = File.ReadAllText(PreviewLabs.PlayerPrefs.FilePath);
        foreach (string plain in new[] { "UserName", "Sam", "h4sh", "GameSettings", "21", "2016-03-01" }) Assert.DoesNotContain(plain, stored);
        // Read back after Play.Restart, the four values match what was written to the old file,
        // with GameSettings now read as the number 21.
        Play.Restart();
        Assert.Equal("Sam", PreviewLabs.PlayerPrefs.GetString("UserName"));
        Assert.Equal("h4sh", PreviewLabs.PlayerPrefs.GetString("UserHash"));
        Assert.Equal(21, PreviewLabs.PlayerPrefs.GetInt("GameSettings"));
        Assert.Equal("2016-03-01", PreviewLabs.PlayerPrefs.GetString("DateCreated"));

        // The splash holds through 150 frames and the menu loads on the 151st.
        Engine.Frames(150);
        Assert.Equal("SplashScreen", Engine.SceneName);
        Engine.Frame();
        Assert.Equal("MenuSystem", Engine.SceneName);

        Engine.LoadScene("SplashScreen");
        // A key press after only 10 frames leaves the splash at once, well before the timed
        // switch.
        Play.Do("frames 10", "key");
        Assert.Equal("MenuSystem", Engine.SceneName);
    }

    [Fact]
    public void RoundStartTakesGridAndVolumeFromTheSettingsAndStartsTrackOne()
    {
        // With the settings value 4 + 16, the grid is sprite 1 and Track 1 plays at volume 1. With
        // 0, the grid is sprite 2 and the volume is 0.
        Play.Load("Game", 4 + 16);
        Assert.Contains("Music plays Track 1 at volume 1", Play.Heard("frames 2"));
        Assert.Equal(1, Play.Find<tk2dSprite>("Grid").spriteId);

        Play.Load("Game", 0);
        Assert.Contains("Music plays Track 1 at volume 0", Play.Heard("frames 2"));
        Assert.Equal(2, Play.Find<tk2dSprite>("Grid").spriteId);
    }

    [Fact]
    public void APieceFallsLocksIntoTilesWithItsGemsAndTheNextSpawns()
    {
        Play.Load("Game");
        // Two pieces are queued. After the first lands, MyBlock is 4, the first entry of the
        // second array. The first piece's later entries 0, 1, 2, 0 show in column 5 as gems 1, 2,
        // 3, 1 from row 0 up.
        Play.Queue(new[] { 0, 0, 1, 2, 0 }, new[] { 4, 1, 2, 1, 0 });
        Engine.Frames(2);
        // Two frames let the first piece spawn, and ten more must lower its y.
        float top = TetrisObject.MyBlockPos.y;
        Engine.Frames(10);
        Assert.True(TetrisObject.MyBlockPos.y < top);

        Play.Land();

        for (int y = 0; y < 4; y++) Assert.Equal(1, Play.Tile(5, y));
        Assert.Equal(new byte[] { 1, 2, 3, 1 }, new[] { Play.Gem(5, 0), Play.Gem(5, 1), Play.Gem(5, 2), Play.Gem(5, 3) });
        Assert.Equal(0, Play.Tile(5, 4));
        Assert.Equal(4, TetrisObject.MyBlock);
        // The next piece spawns back near the top, above y 700.
        Assert.True(TetrisObject.MyBlockPos.y > 700);
    }

    [Fact]
    public void SwipesMoveRotateAndDropThePiece()
    {
        Play.Load("Game");
        Play.Queue(new[] { 6, 0, 1, 2, 0 });
        Engine.Frames(2);
        float x = TetrisObject.MyBlockPos.x;

        // A 200-pixel sideways swipe moves the piece by one column, which is 32 units.
        Play.Do("swipe 200 500 400 500");
        Assert.Equal(x + 32, TetrisObject.MyBlockPos.x);
        // A diagonal swipe turns the piece once and leaves MyBlockDrop at 1. The vertical swipe
        // after it sets MyBlockDrop to 8.
        Play.Do("swipe 300 300 450 450");
        Assert.Equal(1, TetrisObject.MyBlockRotate);
        Assert.Equal(1, TetrisObject.MyBlockDrop);
        Play.Do("swipe 300 500 300 300");
        Assert.Equal(8, TetrisObject.MyBlockDrop);
    }

    [Fact]
    public void OnScreenButtonsActWhilePlayingAndNotWhilePaused()
    {
        Play.Load("Game");
        Play.Queue(new[] { 6, 0, 1, 2, 0 });
        Engine.Frames(2);
        float x = TetrisObject.MyBlockPos.x;

        // Buttons act as the swipes do: one Right gives x + 32, and two Lefts from there end at x
        // - 32.
        Play.Do(Play.Right);
        Assert.Equal(x + 32, TetrisObject.MyBlockPos.x);
        Play.Do(Play.Left, Play.Left);
        Assert.Equal(x - 32, TetrisObject.MyBlockPos.x);
        Play.Do(Play.RotateRight);
        Assert.Equal(1, TetrisObject.MyBlockRotate);
        Play.Do(Play.RotateLeft);
        Assert.Equal(0, TetrisObject.MyBlockRotate);
        Play.Do(Play.Drop);
        Assert.Equal(8, TetrisObject.MyBlockDrop);

        Play.Do(Play.Pause);
        Assert.True(MainGame.MyGamePauze);
        Vector3 held = TetrisObject.MyBlockPos;
        // While paused, a move, a turn, a drop and 20 frames change nothing. The drop stays at the
        // 8 set before pausing.
        Play.Do(Play.Right, Play.RotateRight, Play.Drop, "frames 20");
        Assert.Equal(held, TetrisObject.MyBlockPos);
        Assert.Equal(0, TetrisObject.MyBlockRotate);
        Assert.Equal(8, TetrisObject.MyBlockDrop);
    }

    [Fact]
    public void FourGemsInARowAreClearedAndScoredAndWhatTheyHeldFalls()
    {
        Play.Load("Game");
        // Gem entries read plus one from the bottom up, so even columns get gems 1, 2, 3, 2 and
        // odd columns get 1, 3, 2, 3. Only row 0 holds four equal gems in a line.
        Play.Queue(new[] { 0, 0, 1, 2, 1 }, new[] { 0, 0, 2, 1, 2 }, new[] { 0, 0, 1, 2, 1 }, new[] { 0, 0, 2, 1, 2 });
        Engine.Frame();
        Play.DropFourBars();

        string heard = Play.Heard("frames 300");

        Assert.Contains("GridHandler plays once GemCrush", heard);
        Assert.Equal(40, DisplayScore.MyScore);
        Assert.Equal(4, DisplayScore.MyGems);
        for (int column = 0; column < 4; column++)
        {
            // With row 0 cleared, each column's remaining gems drop one row: even columns keep 2,
            // 3, 2, odd columns keep 3, 2, 3, and row 3 is empty.
            byte second = (byte)(column % 2 == 0 ? 2 : 3), third = (byte)(column % 2 == 0 ? 3 : 2);
            Assert.Equal(new byte[] { second, third, second, 0 }, new[] { Play.Gem(column, 0), Play.Gem(column, 1), Play.Gem(column, 2), Play.Gem(column, 3) });
            Assert.Equal(new byte[] { 28, 28, 28, 0 }, new[] { Play.Tile(column, 0), Play.Tile(column, 1), Play.Tile(column, 2), Play.Tile(column, 3) });
        }
    }

    [Fact]
    public void FourGemsInAColumnAcrossTwoPiecesAreClearedAndTheRestFalls()
    {
        Play.Load("Game");
        // After the clear, columns 5 and 6 each keep gems 2 and 3 in rows 0 and 1, with row 2
        // empty.
        Play.Queue(new[] { 4, 0, 1, 0, 2 }, new[] { 0, 0, 0, 1, 2 });
        Engine.Frame();
        Play.Place(0);
        Play.Do(Play.Drop);

        string heard = Play.Heard("frames 300");

        Assert.Contains("GemCrush", heard);
        Assert.Equal(4, DisplayScore.MyGems);
        Assert.Equal(new byte[] { 2, 3, 0 }, new[] { Play.Gem(5, 0), Play.Gem(5, 1), Play.Gem(5, 2) });
        Assert.Equal(new byte[] { 2, 3, 0 }, new[] { Play.Gem(6, 0), Play.Gem(6, 1), Play.Gem(6, 2) });
    }

    [Fact]
    public void FourGemsOnADiagonalAreClearedAndScored()
    {
        Play.Load("Game");
        // Gem 1 lands at (0,0), (1,1), (2,2) and (3,3), the only four in a line. Clearing them
        // drops each column above its hole by one, so row 0 reads 2, 3, 2, 3 and column 1 keeps 3,
        // 2, 3 from the bottom.
        Play.Queue(new[] { 0, 0, 1, 2, 1 }, new[] { 0, 2, 0, 1, 2 }, new[] { 0, 1, 2, 0, 2 }, new[] { 0, 2, 1, 1, 0 });
        Engine.Frame();
        Play.DropFourBars();

        Assert.Contains("GemCrush", Play.Heard("frames 300"));
        Assert.Equal(40, DisplayScore.MyScore);
        Assert.Equal(4, DisplayScore.MyGems);
        Assert.Equal(new byte[] { 2, 3, 2, 3 }, new[] { Play.Gem(0, 0), Play.Gem(1, 0), Play.Gem(2, 0), Play.Gem(3, 0) });
        Assert.Equal(new byte[] { 2, 3, 0 }, new[] { Play.Gem(1, 1), Play.Gem(1, 2), Play.Gem(1, 3) });
    }

    [Fact]
    public void ScoreDisplayShowsSeparatorsAndALevelRaisesTheMusic()
    {
        Play.Load("Game", 16);
        Engine.Frames(2);
        // MyNextLevel is set to the same 1234 as MyGems. Three frames later MyLevel has gone from
        // 5 to 6 and Track 2 replaces Track 1.
        DisplayScore.MyScore = 12345;
        DisplayScore.MyGems = 1234;
        DisplayScore.MyLevel = 5;
        DisplayScore.MyNextLevel = 1234;

        string heard = Play.Heard("frames 3");

        Assert.Equal(6, DisplayScore.MyLevel);
        // Score and gem counts show comma thousands separators.
        Assert.Equal("Score 12,345     1,234 Gems\nLevel  6", Play.Find<tk2dTextMesh>("Score").CommittedText);
        Assert.Contains("Music stops Track 1", heard);
        Assert.Contains("Music plays Track 2 at volume 1", heard);
    }

    [Fact]
    public void PreviewsShowTheQueueWhenTheirSettingsAreOn()
    {
        Play.Load("Game", 1 + 2);
        Engine.Frames(3);
        // With settings 1 + 2, each preview piece sprite is its queue entry minus one and each gem
        // sprite is the entry itself. With 0, they show the fixed sprites 28 and 4.
        Assert.Equal(TetrisObject.MyNextObject[1, 0] - 1, Play.Find<tk2dSprite>("NextTetris1").spriteId);
        Assert.Equal(TetrisObject.MyNextObject[4, 0] - 1, Play.Find<tk2dSprite>("NextTetris4").spriteId);
        Assert.Equal(TetrisObject.MyNextObject[2, 3], Play.Find<tk2dSprite>("NextGem23").spriteId);

        Play.Load("Game", 0);
        Engine.Frames(3);
        Assert.Equal(28, Play.Find<tk2dSprite>("NextTetris1").spriteId);
        Assert.Equal(4, Play.Find<tk2dSprite>("NextGem23").spriteId);
    }

    [Fact]
    public void PauseShowsItsOverlayOnceResumeRemovesItAndExitLeavesWithoutSaving()
    {
        Play.Load("Game");
        Play.Do("frames 2", Play.Pause, "frames 10");
        // One overlay clone and one text clone after ten paused frames show the overlay is made
        // once, not once a frame.
        Assert.Equal(1, Play.Count("OptionsMenu(Clone)"));
        Assert.Equal(1, Play.Count("OptionsMenuText(Clone)"));
        Assert.Equal("Paused", Play.Find<tk2dTextMesh>("OptionsMenuText(Clone)").CommittedText);

        Play.Do(Play.Resume, "frames 2");
        Assert.False(MainGame.MyGamePauze);
        Assert.Equal(0, Play.Count("OptionsMenu(Clone)") + Play.Count("OptionsMenuText(Clone)"));

        // Exit from the pause goes to the menu, and after a restart no LastScore key has been
        // stored.
        Play.Do(Play.RotateRight, Play.Pause, Play.Exit);
        Assert.Equal("MenuSystem", Engine.SceneName);
        Play.Restart();
        Assert.False(PreviewLabs.PlayerPrefs.HasKey("LastScore"));

        // A piece left turned does not turn the next game's first piece.
        Play.Do("load Game", "frames 2");
        Vector3 start = TetrisObject.MyBlockPos;
        Play.Do("frames 20");
        Assert.Equal(start.x, TetrisObject.MyBlockPos.x);
        Assert.True(TetrisObject.MyBlockPos.y < start.y);
    }

    [Fact]
    public void AFullFieldEndsTheGameAndExitSavesTheScore()
    {
        // A bar that locks with its top cells above the field ends the game too.
        Play.Load("Game");
        Play.Queue(new[] { 0, 0, 1, 2, 0 });
        Engine.Frame();
        // Column 5 filled up to row 15 makes the upright four-cell bar lock in rows 16 to 19, past
        // the 18 rows a field has (as filled below).
        for (int y = 0; y < 16; y++) TetrisBitsHandler.PlayField[5, y, 0] = 1;
        Play.Land();
        Assert.True(MainGame.MyGameOver);

        Play.Load("Game");
        // With all 12 by 18 cells filled, the game ends within 200 frames and the overlay text
        // reads Game Over.
        for (int x = 0; x < 12; x++) for (int y = 0; y < 18; y++) TetrisBitsHandler.PlayField[x, y, 0] = 1;
        Engine.Frames(200);
        Assert.True(MainGame.MyGameOver);
        Assert.Equal("Game Over", Play.Find<tk2dTextMesh>("OptionsMenuText(Clone)").CommittedText);

        DisplayScore.MyScore = 1234;
        DisplayScore.MyGems = 56;
        Play.Do(Play.Exit);

        Assert.Equal("MenuSystem", Engine.SceneName);
        Play.Restart();
        Assert.Equal(1234, PreviewLabs.PlayerPrefs.GetInt("LastScore"));
        Assert.Equal(56, PreviewLabs.PlayerPrefs.GetInt("LastGems"));
        // The date is stored as the UTC day in year-month-day form. The raw encrypted file must
        // not hold the key name as plain text.
        Assert.Equal(DateTime.UtcNow.ToString("yyyy-MM-dd"), PreviewLabs.PlayerPrefs.GetString("LastScoreDate"));
        Assert.DoesNotContain("LastScore", File.ReadAllText(PreviewLabs.PlayerPrefs.FilePath));
    }

    [Fact]
    public void LeaderboardShowsThePlayersSavedRowAndBackReturnsToTheMenu()
    {
        Play.FreshStores();
        // The player's own row is seeded directly in the encrypted store before the menu loads.
        PreviewLabs.PlayerPrefs.SetString("UserName", "Sam");
        PreviewLabs.PlayerPrefs.SetInt("LastScore", 12345);
        PreviewLabs.PlayerPrefs.SetInt("LastGems", 1234);
        PreviewLabs.PlayerPrefs.SetString("LastScoreDate", "2026-12-13");
        Engine.LoadScene("MenuSystem");
        Play.Do("open MenuSystem/Leaderboard", "frames 1");

        Assert.Equal("Canvas", GameObject.Find("Leaderboard(Clone)").transform.parent.name);
        // Each list is rich text with one coloured line per row. Numbers get comma separators, and
        // the stored year-month-day date shows as day-month-year.
        Assert.StartsWith("<color=#0020C0>Sam</color>\n<color=#8000C4></color>\n", Play.Find<Text>("Player List").text);
        Assert.StartsWith("<color=#0020C0>12,345</color>\n\n", Play.Find<Text>("Score List").text);
        Assert.StartsWith("<color=#0020C0>1,234</color>\n", Play.Find<Text>("Gems List").text);
        Assert.StartsWith("<color=#0020C0>13-12-2026</color>\n", Play.Find<Text>("Date List").text);

        Play.Do("click Back ButtonBack");
        Assert.Null(GameObject.Find("Leaderboard(Clone)"));
        // Back destroys the leaderboard clone, and at that point two Main Menu clones are counted.
        Assert.Equal(2, Play.Count("Main Menu(Clone)"));

        // A profile still named "Profile Name" is listed as ** Anonymous **.
        PreviewLabs.PlayerPrefs.SetString("UserName", "Profile Name");
        Engine.LoadScene("MenuSystem");
        Play.Do("open MenuSystem/Leaderboard", "frames 1");
        Assert.StartsWith("<color=#0020C0>** Anonymous **</color>", Play.Find<Text>("Player List").text);
    }

    [Fact]
    public void CreditsShowTheVersionAndYearAndBackReturnsToTheMenu()
    {
        Play.Load("MenuSystem");
        Play.Do("open MenuSystem/Credits", "frames 1");
        string copyright = Play.Find<Text>("Text Block Copyright").text;
        Assert.Contains("version " + SplashScreen.MyGameVersion, copyright);
        Assert.Contains("-" + SplashScreen.MyGameYear, copyright);

        Play.Do("click Back ButtonBack");
        Assert.Null(GameObject.Find("Credits(Clone)"));
        Assert.Equal(2, Play.Count("Main Menu(Clone)"));
    }

    [Fact]
    public void HowToPlayOpensSwipeControlsAndBothGoBack()
    {
        Play.Load("MenuSystem");
        // Opening Swipe Controls replaces How To Play under the Canvas. Each Back removes its own
        // panel, and after these rounds three Main Menu clones are counted.
        Play.Do("open MenuSystem/How To Play", "frames 1", "click Swipe Controls ButtonSwipeControls", "frames 1");
        Assert.Null(GameObject.Find("How To Play(Clone)"));
        Assert.Equal("Canvas", GameObject.Find("Swipe Controls(Clone)").transform.parent.name);

        Play.Do("click Back ButtonBack");
        Assert.Null(GameObject.Find("Swipe Controls(Clone)"));
        Play.Do("open MenuSystem/How To Play", "frames 1", "click Back ButtonBack");
        Assert.Null(GameObject.Find("How To Play(Clone)"));
        Assert.Equal(3, Play.Count("Main Menu(Clone)"));
    }

    [Fact]
    public void CustomInAppPurchaseReachesTheJavaPurchaseObject()
    {
        JavaInAppPurchase java = new JavaInAppPurchase("gems_100");
        // The stub AndroidJavaObject calls JavaInAppPurchase's methods by name through reflection,
        // so the product id and the resolution reach the wrapped object; the resolution arrives as
        // its int value.
        CustomInAppPurchase purchase = new CustomInAppPurchase(new AndroidJavaObject(java));

        Assert.Equal("gems_100", purchase.ProductId);
        purchase.RecordResolution(PurchaseResolutionType.Succeeded);
        Assert.Equal((int)PurchaseResolutionType.Succeeded, java.RecordedResolution);
    }
}

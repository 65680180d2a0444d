/*
 * Each test loads the Game scene through Play, which first gives the stores a fresh folder, then
 * queues pieces or writes field cells directly, runs frames or tap commands, and asserts on static
 * fields of TetrisObject, TetrisBitsHandler, DisplayScore and MiscTools. Because this state is
 * static and shared, the tests rely on the assembly's setting that turns off parallel test runs. A
 * queued piece number shows up in the field as a tile one higher, as in 6 becoming 7 and 0
 * becoming 1.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on, grouped.</summary>
public class RuleTests
{
    [Fact]
    public void PiecesStopAtTheWallsAndAtPlacedCells()
    {
        Play.Load("Game");
        Play.Queue(new[] { 6, 0, 1, 2, 0 }, new[] { 0, 0, 1, 2, 0 }, new[] { 0, 1, 2, 0, 1 }, new[] { 0, 2, 0, 1, 2 });
        Engine.Frame();
        // Ten taps right and twelve taps left are more than the field allows, so each assertion
        // reads the x where the wall stopped the piece: 464 on the right and 176 on the left.
        for (int i = 0; i < 10; i++) Play.Do(Play.Right);
        Assert.Equal(464, TetrisObject.MyBlockPos.x);
        for (int i = 0; i < 12; i++) Play.Do(Play.Left);
        Assert.Equal(176, TetrisObject.MyBlockPos.x);
        Play.Do(Play.Drop);
        Play.Land();
        Assert.Equal(new byte[] { 7, 7, 7, 0 }, new[] { Play.Tile(0, 0), Play.Tile(1, 0), Play.Tile(2, 0), Play.Tile(3, 0) });

        // A bar dropped on the stack lands on top of it; one falling beside a bar cannot be moved
        // into it.
        Play.Place(-4);
        // Four taps left put the bar in column 1. It rests on the 7 at row 1 and fills rows 2 to
        // 5, so row 6 stays 0.
        Assert.Equal(new byte[] { 7, 1, 1, 1, 1, 0 }, new[] { Play.Tile(1, 1), Play.Tile(1, 2), Play.Tile(1, 3), Play.Tile(1, 4), Play.Tile(1, 5), Play.Tile(1, 6) });
        Play.Place(-1);
        Play.Do(Play.Drop);
        while (TetrisObject.MyBlockPos.y > 260) Engine.Frame();
        float x = TetrisObject.MyBlockPos.x;
        Play.Do(Play.Left);
        Assert.Equal(x, TetrisObject.MyBlockPos.x);
        Play.Land();
        Assert.Equal(new byte[] { 1, 1, 1, 1 }, new[] { Play.Tile(4, 3), Play.Tile(5, 0), Play.Tile(5, 1), Play.Tile(5, 3) });

        // An upright bar: its bottom cell in column 11 moves right without reading past the field,
        // and a check below it two rows above the top finds nothing once a check on the floor hit.
        TetrisBitsHandler bits = Play.Find<TetrisBitsHandler>("TetrisBitsHandler");
        // Setting the block and rotation by hand picks the shape that Collider tests, without
        // needing a falling piece.
        TetrisObject.MyBlock = 0;
        TetrisObject.MyBlockRotate = 0;
        Assert.False(bits.Collider(new Vector3(512, 213, 0), 1));
        Assert.True(bits.Collider(new Vector3(304, 213, 0), 64));
        Assert.False(bits.Collider(new Vector3(304, 821, 0), 64));
    }

    [Fact]
    public void ARotationThatCollidesIsUndone()
    {
        Play.Load("Game");
        Play.Queue(new[] { 0, 0, 1, 2, 0 });
        Engine.Frame();
        // Six taps left push the bar to the wall, so the rotation that follows has no room and
        // must be undone.
        for (int i = 0; i < 6; i++) Play.Do(Play.Left);
        Vector3 against = TetrisObject.MyBlockPos;

        Play.Do(Play.RotateRight);
        Assert.Equal(0, TetrisObject.MyBlockRotate);
        Assert.Equal(against.x, TetrisObject.MyBlockPos.x);

        // Two taps right make room, and the same rotation is then kept.
        Play.Do(Play.Right, Play.Right, Play.RotateRight);
        Assert.Equal(1, TetrisObject.MyBlockRotate);
    }

    [Fact]
    public void DiagonalRunsReachingTheFieldsEdgeCount()
    {
        int[][][] runs =
        {
            new[] { new[] { 3, 0 }, new[] { 2, 1 }, new[] { 1, 2 }, new[] { 0, 3 } },
            new[] { new[] { 8, 0 }, new[] { 9, 1 }, new[] { 10, 2 }, new[] { 11, 3 } },
            new[] { new[] { 0, 14 }, new[] { 1, 15 }, new[] { 2, 16 }, new[] { 3, 17 } },
            new[] { new[] { 11, 14 }, new[] { 10, 15 }, new[] { 9, 16 }, new[] { 8, 17 } },
            new[] { new[] { 4, 0 }, new[] { 3, 1 }, new[] { 2, 2 }, new[] { 1, 3 }, new[] { 0, 4 } },
            new[] { new[] { 7, 0 }, new[] { 8, 1 }, new[] { 9, 2 }, new[] { 10, 3 }, new[] { 11, 4 } },
        };
        foreach (int[][] run in runs)
        {
            Play.Load("Game");
            foreach (int[] cell in run) TetrisBitsHandler.PlayField[cell[0], cell[1], 1] = 2;
            Engine.Frames(4);
            Assert.Equal(run.Length, DisplayScore.MyGems);
            // Each run is scored as (6 + length) × length. Four gems give 40 and five give 55.
            Assert.Equal((6 + run.Length) * run.Length, DisplayScore.MyScore);
        }

        Play.Load("Game");
        // A diagonal of only three gems, from (8,0) to (10,2), scores nothing.
        for (int i = 0; i < 3; i++) TetrisBitsHandler.PlayField[8 + i, i, 1] = 2;
        Engine.Frames(4);
        Assert.Equal(0, DisplayScore.MyGems);
    }

    [Fact]
    public void EachLevelNeedsMoreGemsThanTheLast()
    {
        Play.Load("Game");
        Engine.Frames(2);
        // The gaps between thresholds grow by 25 each step: 75, 100, 125, 150.
        int[] thresholds = { 50, 125, 225, 350, 500 };
        for (int level = 1; level <= thresholds.Length; level++)
        {
            // One gem short of a threshold keeps the level, and one more raises it. For example,
            // 49 gems give level 1 and 50 give level 2.
            DisplayScore.MyGems = thresholds[level - 1] - 1;
            Engine.Frame();
            Assert.Equal(level, DisplayScore.MyLevel);
            DisplayScore.MyGems++;
            Engine.Frame();
            Assert.Equal(level + 1, DisplayScore.MyLevel);
        }
        // Even 100000 gems give only level 7, one past the last listed threshold.
        DisplayScore.MyGems = 100000;
        Engine.Frame();
        Assert.Equal(thresholds.Length + 2, DisplayScore.MyLevel);
    }

    [Fact]
    public void FindLowerFallsThroughEmptyCellsOnly()
    {
        Play.Load("Game");
        byte[,,] field = TetrisBitsHandler.PlayField;
        field[3, 2, 0] = 5;
        field[4, 6, 1] = 128;

        // The third argument picks the layer searched. The tile at row 2 in layer 0 stops the fall
        // at row 3, while layer 1 in column 3 is empty, so the fall reaches row 0. The 128 at row
        // 6 in layer 1 stops a fall in column 4 at row 7.
        Assert.Equal(3, MiscTools.FindLower(3, 10, 0));
        Assert.Equal(0, MiscTools.FindLower(3, 10, 1));
        Assert.Equal(7, MiscTools.FindLower(4, 12, 1));
        Assert.Equal(0, MiscTools.FindLower(5, 0, 0));
    }

    [Fact]
    public void FlagLooseMarksOnlyLinkedNeighboursInTheField()
    {
        Play.Load("Game");
        byte[,,] field = TetrisBitsHandler.PlayField;
        field[5, 5, 4] = 4 + 8;
        field[5, 6, 0] = 1;
        field[5, 6, 4] = 16;
        field[6, 5, 0] = 1;
        field[6, 5, 4] = 32;
        field[6, 5, 2] = 64;
        field[4, 5, 0] = 1;
        field[5, 4, 0] = 1;

        // Cell (5,5) carries 4 and 8, and its neighbours above and to the right carry 16 and 32.
        // Those two get flag 64, while the filled but unlinked cells at (4,5) and (5,4) stay 0.
        MiscTools.FlagLoose(5, 5, 0);

        Assert.Equal(64, field[5, 6, 2]);
        Assert.Equal(64, field[6, 5, 2]);
        Assert.Equal(0, field[4, 5, 2]);
        Assert.Equal(0, field[5, 4, 2]);

        field[3, 3, 5] = 4 + 16 + 32;
        field[3, 2, 1] = 2;
        field[3, 2, 5] = 4;
        // Argument 1 works on layers 1, 3 and 5 instead of 0, 2 and 4. The neighbours at (3,4) and
        // (2,3) hold nothing, so they are not flagged.
        MiscTools.FlagLoose(3, 3, 1);
        Assert.Equal(64, field[3, 2, 3]);
        Assert.Equal(0, field[3, 4, 3] + field[2, 3, 3]);

        // A neighbour falling with its block keeps its target row.
        field[3, 4, 1] = 2;
        field[3, 4, 3] = 9;
        // Bit 64 in layer 5 marks this neighbour, so its value of 9 is not replaced by 64.
        field[3, 4, 5] = 16 + 64;
        MiscTools.FlagLoose(3, 3, 1);
        Assert.Equal(9, field[3, 4, 3]);

        field[11, 17, 4] = 4 + 8;
        field[0, 0, 4] = 16 + 32;
        // There is no assertion here. These calls pass only if links pointing past the field's
        // last column and row, or before its first, throw nothing.
        MiscTools.FlagLoose(11, 17, 0);
        MiscTools.FlagLoose(0, 0, 0);
    }

    [Fact]
    public void ALooseCellFallingBesideAPieceLeavesThatPieceAlone()
    {
        Play.Load("Game");
        Play.Queue(new[] { 0, 0, 1, 0, 1 });
        Engine.Frame();
        Play.Queue(new[] { 0, 2, 0, 0, 0 }, new[] { 0, 0, 2, 1, 2 }, new[] { 0, 1, 2, 1, 2 });
        Play.Place(-1);
        Play.Place(-2);
        Play.Do(Play.RotateRight, Play.Left, Play.Drop, "frames 400");

        // A score of 40 is one four-gem run by the rule in the diagonal test. Column 4 keeps all
        // four bar tiles, and row 4 beside it is empty.
        Assert.Equal(40, DisplayScore.MyScore);
        Assert.Equal(new byte[] { 1, 1, 1, 1 }, new[] { Play.Tile(4, 0), Play.Tile(4, 1), Play.Tile(4, 2), Play.Tile(4, 3) });
        Assert.Equal(new byte[] { 28, 28, 0, 0 }, new[] { Play.Tile(5, 0), Play.Tile(6, 0), Play.Tile(5, 4), Play.Tile(6, 4) });
    }

    [Fact]
    public void APieceLeftHangingDropsUnlessTheSettingsTurnTheCheckOff()
    {
        foreach (int settings in new[] { 0, 8 })
        {
            // Load saves the settings value before the scene starts, so the scene reads it at
            // load.
            Play.Load("Game", settings);
            Play.Queue(new[] { 0, 0, 1, 2, 1 });
            Engine.Frame();
            Play.Queue(new[] { 0, 0, 2, 1, 2 }, new[] { 0, 0, 1, 2, 1 }, new[] { 4, 0, 0, 2, 2 }, new[] { 0, 0, 2, 1, 2 });
            for (int column = 0; column < 3; column++) Play.Place(column - 5);
            Play.Place(-5);
            Play.Do(Play.Left, Play.Left, Play.Drop, "frames 400");

            Assert.Equal(4, DisplayScore.MyGems);
            // With settings 0, piece 4 (tile 5) ends one row lower at rows 3 and 4. With settings
            // 8, it stays at rows 4 and 5.
            byte hanging = (byte)(settings == 0 ? 0 : 5), resting = (byte)(settings == 0 ? 5 : 0);
            Assert.Equal(new byte[] { resting, resting, hanging, hanging }, new[] { Play.Tile(0, 3), Play.Tile(1, 3), Play.Tile(0, 5), Play.Tile(1, 5) });
            Assert.Equal(5, Play.Tile(0, 4));
        }
    }
}

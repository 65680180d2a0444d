/*
 * Finds runs of four or more equal gems on the 12-by-18 TetrisBitsHandler.PlayField, scores them,
 * clears them, and sends unsupported four-cell groups down. While MainGame.GameState stays between
 * 51 and 53, Update runs once every four frames: the horizontal, vertical and two diagonal scans
 * each flag matched cells in GemsFound with their own value and return the summed lengths of the
 * runs they keep. Unless MiscTools.CheckBit reports bit 3 of MainGame.MyGameSettings, the
 * floating-block search then looks for groups that can fall. After that, ClearTagged turns every
 * flagged cell into a cleared cell and empties GemsFound. The scans must come before ClearTagged
 * in the same pass, because GemsFound is only reset there, and score and gem totals go to
 * DisplayScore's static fields.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Needs an AudioSource on the same object, which Update fetches with GetComponent each time a pass
/// clears something.
/// </summary>
public class GridHandler : MonoBehaviour {

    #region Variables
    /// <summary>
    /// Played as a one-shot whenever a pass clears at least one cell.
    /// </summary>
    public AudioClip GemCrush;

    /// <summary>
    /// Frame counter that gates the scans: Update scans once it reaches 3 and the state is in
    /// range, then resets it, so in steady play the scans run every fourth frame.
    /// </summary>
    byte GoCheck = 0;

    /// <summary>
    /// Per-cell match flags for one pass, indexed [x, y, 0]: 8 marks a horizontal match, 4
    /// vertical, 2 the diagonal toward lower x, 1 the diagonal toward higher x, and 64 a diagonal
    /// cell that an earlier start on the same line already claimed. ClearTagged clears every
    /// non-zero cell and resets it to 0.
    /// </summary>
    sbyte[,,] GemsFound = new sbyte[12, 18, 1];
    /// <summary>
    /// Holds only the latest score increment and is rewritten before each use.
    /// </summary>
    int tempScore;
    #endregion

    #region Flow
    void Start() {
        // Logs the same settings bit that Update tests to skip the floating-block search.
        Debug.Log(MiscTools.CheckBit(MainGame.MyGameSettings, 3));
    }

    void Update() {
        int myScore = 0;

        int[] myResults = new int[2];

        // While the state is outside 51–53, GoCheck keeps rising, so when the state comes back
        // into range with GoCheck already at 3 or more, the scan runs on that frame.
        if (GoCheck >= 3 && MainGame.GameState > 50 && MainGame.GameState < 54) {
            // When the game is over or paused nothing is scanned, but GoCheck is still reset
            // below, so the four-frame rhythm goes on.
            if (!MainGame.MyGameOver && !MainGame.MyGamePauze) {
                // The horizontal scan must run first because it assigns 8 outright and sets cells
                // back to 0; the other three add and subtract their values on top of what it
                // leaves.
                myScore = CheckGridHor();
                myScore += CheckGridVer();
                myScore += CheckGridDiagL();
                myScore += CheckGridDiagR();

                // This runs before ClearTagged, so the search still sees this pass's matched cells
                // on the field.
                if (!MiscTools.CheckBit(MainGame.MyGameSettings, 3)) {
                    StartCheckFloatingBlocks();
                }

                if (myScore > 0) {
                    // Score grows faster than the total matched length: one run of 4 gives (6+4)*4
                    // = 40, and two runs of 4 give (6+8)*8 = 112. A cell matched in two directions
                    // counts in both totals.
                    tempScore = (6 + myScore) * myScore;

                    DisplayScore.MyScore += tempScore;
                }

                // Returns the number of cleared cells and how many of them held value 4 in layer
                // 1.
                myResults = ClearTagged();

                if (myResults[0] > 0 || myResults[1] > 0) {
                    GetComponent<AudioSource>().PlayOneShot(GemCrush);
                    GetComponent<AudioSource>().volume = MainGame.MyAudioSettings[1];
                }

                if (myResults[1] > 0) {
                    // Cleared cells of value 4 earn a separate bonus: one gives (46+1)*1 = 47,
                    // four give (46+4)*4 = 200.
                    tempScore = (46 + myResults[1]) * myResults[1];
                    DisplayScore.MyScore += tempScore;
                }

                // The gem count includes the value-4 cells that also earned the bonus.
                DisplayScore.MyGems += myResults[0];
            }

            GoCheck = 0;
        }
        else {
            GoCheck++;
        }
    }
    #endregion

    #region Methods
    //Zorgt dat blokken die alleen links en/of rechtsonder op een ander blokje vallen ook omvallen.
    void StartCheckFloatingBlocks() {
        for (byte x = 0; x <= 11; x++) {
            // Starts at y = 1 because the test reads the cell below.
            for (byte y = 1; y <= 17; y++) {
                // A cell qualifies when the cell under it is empty in layers 0 and 1, or when
                // layers 2 and 3 below both hold a value that is non-zero, not exactly 64 and
                // under 128, the form a drop target takes. The cell itself is not tested here. An
                // empty one yields a group with no links, and CheckFloatingBlock rejects it.
                if ((TetrisBitsHandler.PlayField[x, y - 1, 0] == 0 && TetrisBitsHandler.PlayField[x, y - 1, 1] == 0) ||
                    (TetrisBitsHandler.PlayField[x, y - 1, 2] > 0 && TetrisBitsHandler.PlayField[x, y - 1, 2] != 64 && TetrisBitsHandler.PlayField[x, y - 1, 2] < 128 && TetrisBitsHandler.PlayField[x, y - 1, 3] > 0 && TetrisBitsHandler.PlayField[x, y - 1, 3] != 64 && TetrisBitsHandler.PlayField[x, y - 1, 3] < 128)) {
                    CheckFloatingBlock(x, y);
                }
            }
        }
    }

    //Zoekt aan de hand van het blok welke blokken in aanmerking komen om te vallen
    void CheckFloatingBlock(byte myGridX, byte myGridY) {
        // Next free row in myPoints. Row 0 is the start cell, so at most three linked neighbours
        // are added. Rows left unfilled keep coordinates (0,0) and fail the y - 1 >= 0 test below,
        // so a group of fewer than four linked cells never drops.
        byte counter = 1;

        bool checkFloat;

        byte[,] myPoints = new byte[4,4];
        /* Buren
         * byte[x, 0]   grid x
         * byte[x, 1]   grid y
         * byte[x, 2]   bits (jezelf, boven, rechts, onder, links, is vallend, is gecheckt)
         * byte[x, 3]   landingspunt
         */

        myPoints[0, 0] = myGridX;
        myPoints[0, 1] = myGridY;
        myPoints[0, 2] = TetrisBitsHandler.PlayField[myGridX, myGridY, 5];

        // Rows appended during the loop are visited by later values of samenstelling, so links of
        // links are followed until four cells are collected. Each added cell has its link back to
        // the cell it came from subtracted so the walk does not step back: going up removes the
        // neighbour's 16, right removes 32, down removes 4, and left removes 8.
        for (byte samenstelling = 0; samenstelling <= 3; samenstelling++) {
            for (byte bit = 2; bit <= 5; bit++) {
                if (MiscTools.CheckBit(myPoints[samenstelling, 2], bit) && counter <= 3) {
                    myPoints[counter, 0] = myPoints[samenstelling, 0];
                    myPoints[counter, 1] = myPoints[samenstelling, 1];

                    switch (bit) {
                        case 2:
                            myPoints[counter, 1] += 1;

                            //Als er nog geen info is, opvragen
                            if (myPoints[counter, 2] == 0 && myPoints[counter, 1] <= 17) {
                                myPoints[counter, 2] = TetrisBitsHandler.PlayField[myPoints[counter, 0], myPoints[counter, 1], 5];
                            }

                            //Trek de bit eraf.
                            myPoints[counter, 2] = (byte)(myPoints[counter, 2] - 16);
                            break;
                        case 3:
                            myPoints[counter, 0] += 1;

                            //Als er nog geen info is, opvragen
                            if (myPoints[counter, 2] == 0 && myPoints[counter, 0] <= 11) {
                                myPoints[counter, 2] = TetrisBitsHandler.PlayField[myPoints[counter, 0], myPoints[counter, 1], 5];
                            }

                            //Trek de bit eraf.
                            myPoints[counter, 2] = (byte)(myPoints[counter, 2] - 32);
                            break;
                        case 4:
                            myPoints[counter, 1] -= 1;

                            //Als er nog geen info is, opvragen
                            if (myPoints[counter, 2] == 0 && myPoints[counter, 1] >= 0) {
                                myPoints[counter, 2] = TetrisBitsHandler.PlayField[myPoints[counter, 0], myPoints[counter, 1], 5];
                            }

                            //Trek de bit eraf.
                            myPoints[counter, 2] = (byte)(myPoints[counter, 2] - 4);
                            break;
                        case 5:
                            myPoints[counter, 0] -= 1;

                            //Als er nog geen info is, opvragen
                            if (myPoints[counter, 2] == 0 && myPoints[counter, 0] >= 0) {
                                myPoints[counter, 2] = TetrisBitsHandler.PlayField[myPoints[counter, 0], myPoints[counter, 1], 5];
                            }

                            //Trek de bit eraf.
                            myPoints[counter, 2] = (byte)(myPoints[counter, 2] - 8);
                            break;
                    }

                    counter++;
                }
            }
        }

        checkFloat = true;

        //Check de boel of het mag vallen
        for (byte i = 0; i <= 3; i++) {
            // A cell passes only if it is above the bottom row, its link byte lacks the 64 flag
            // that a drop sets on layer 5, and its own layer 3 is under 64. This keeps a group
            // already sent down from being sent again. Setting i to 16 ends the loop at the first
            // failure.
            if (myPoints[i, 1] - 1 >= 0 && !MiscTools.CheckBit(myPoints[i, 2], 6) && TetrisBitsHandler.PlayField[myPoints[i, 0], myPoints[i, 1], 3] < 64) {
                // Support below must be nothing in layer 1 or a cell holding a drop target.
                // Otherwise the cell below must belong to the group itself (same column, one row
                // lower), which counter records by being set to 64.
                if (TetrisBitsHandler.PlayField[myPoints[i, 0], myPoints[i, 1] - 1, 1] == 0 || (TetrisBitsHandler.PlayField[myPoints[i, 0], myPoints[i, 1] - 1, 3] > 0 && TetrisBitsHandler.PlayField[myPoints[i, 0], myPoints[i, 1] - 1, 3] != 64 && TetrisBitsHandler.PlayField[myPoints[i, 0], myPoints[i, 1] - 1, 3] < 128)) {
                    checkFloat = true;
                }
                else {
                    counter = 0;

                    for (byte i2 = 0; i2 <= 3; i2++) {
                        if (myPoints[i, 0] == myPoints[i2, 0] && myPoints[i, 1] == myPoints[i2, 1] + 1) {
                            counter = 64;
                        }
                    }

                    if (counter == 0) {
                        checkFloat = false;
                        i = 16;
                    }
                }
            }
            else {
                checkFloat = false;
                i = 16;
            }
        }

        //Het veld/blok is goedgekeurd
        if (checkFloat) {
            //Bepaal hoeveel blokken er omlaag moeten
            for (byte p = 0; p <= 3; p++) {
                // 32 exceeds any real distance on an 18-row field. It stays for cells that rest on
                // another cell of the group, so they never set the minimum.
                myPoints[p, 3] = 32;

                if (TetrisBitsHandler.PlayField[myPoints[p, 0], myPoints[p, 1] - 1, 1] == 0 || (TetrisBitsHandler.PlayField[myPoints[p, 0], myPoints[p, 1] - 1, 3] > 0 && TetrisBitsHandler.PlayField[myPoints[p, 0], myPoints[p, 1] - 1, 3] != 64 && TetrisBitsHandler.PlayField[myPoints[p, 0], myPoints[p, 1] - 1, 3] < 128)) {
                    if (TetrisBitsHandler.PlayField[myPoints[p, 0], myPoints[p, 1] - 1, 1] == 0) {
                        // Empty below: the distance runs from this row down to the row that
                        // MiscTools.FindLower returns.
                        myPoints[p, 3] = (byte)(myPoints[p, 1] - MiscTools.FindLower(myPoints[p, 0], myPoints[p, 1], 0));
                    }
                    else if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myPoints[p, 0], myPoints[p, 1] - 1, 3], 6)) {
                        // The cell below holds the 64 flag plus a target row, and this cell lands
                        // one row above that target. Example: y = 10 over a layer-3 value of 69
                        // gives target 5 and distance 10 - 5 - 1 = 4, so the cell ends on row 6.
                        myPoints[p, 3] = (byte)((myPoints[p, 1] - (TetrisBitsHandler.PlayField[myPoints[p, 0], myPoints[p, 1] - 1, 3] - 64)) - 1);
                    }
                    else {
                        // Same rule without the 64 flag: y = 10 over a target of 5 also gives a
                        // distance of 4.
                        myPoints[p, 3] = (byte)(myPoints[p, 1] - TetrisBitsHandler.PlayField[myPoints[p, 0], myPoints[p, 1] - 1, 3] - 1);
                    }
                }
            }

            // The group falls as one piece by the smallest distance among its four cells. Starting
            // at 64 stays above the 32 placeholder. Example: distances 4, 32, 6, 32 give 4.
            counter = 64;

            //Pak de laagste
            for (byte d = 0; d <= 3; d++) {
                if (myPoints[d, 3] < counter) {
                    counter = myPoints[d, 3];
                }
            }

            //drop
            for (byte d1 = 0; d1 <= 3; d1++) {
                // Layers 2 and 3 receive the target row y - counter. StartCheckFloatingBlocks and
                // the support tests read that value as a cell already falling.
                TetrisBitsHandler.PlayField[myPoints[d1, 0], myPoints[d1, 1], 2] = (byte)(myPoints[d1, 1] - counter);
                TetrisBitsHandler.PlayField[myPoints[d1, 0], myPoints[d1, 1], 3] = (byte)(myPoints[d1, 1] - counter);

                //Update gescande variablen
                if (!MiscTools.CheckBit(TetrisBitsHandler.PlayField[myPoints[d1, 0], myPoints[d1, 1], 4], 6)) {
                    // Adding 64 only when it is missing keeps a second drop from carrying into the
                    // 128 flag.
                    TetrisBitsHandler.PlayField[myPoints[d1, 0], myPoints[d1, 1], 4] = (byte)(TetrisBitsHandler.PlayField[myPoints[d1, 0], myPoints[d1, 1], 4] + 64);
                }

                if (!MiscTools.CheckBit(TetrisBitsHandler.PlayField[myPoints[d1, 0], myPoints[d1, 1], 5], 6)) {
                    TetrisBitsHandler.PlayField[myPoints[d1, 0], myPoints[d1, 1], 5] = (byte)(TetrisBitsHandler.PlayField[myPoints[d1, 0], myPoints[d1, 1], 5] + 64);
                }
            }
        }
    }

    //Clear alle waardes die aangemerkt zijn voor opruimen
    int[] ClearTagged() {
        // result[0] counts cleared cells and result[1] counts those whose layer 1 was 4.
        int[] result = new int[2];

        result[0] = 0;
        result[1] = 0;

        for (sbyte x = 0; x <= 11; x++) {
            for (sbyte y = 0; y <= 17; y++) {
                // A flag from any scan direction clears the cell.
                if (GemsFound[x, y, 0] > 0) {
                    if (TetrisBitsHandler.PlayField[x, y, 1] == 4) {
                        result[1]++;
                    }

                    // 128 is added to both target layers, then the 64 flag if it is missing. A
                    // target of 0 becomes 192, and a target of 5 becomes 197.
                    TetrisBitsHandler.PlayField[x, y, 2] = (byte)(TetrisBitsHandler.PlayField[x, y, 2] + 128);
                    TetrisBitsHandler.PlayField[x, y, 3] = (byte)(TetrisBitsHandler.PlayField[x, y, 3] + 128);

                    //Update gescande variablen
                    if (!MiscTools.CheckBit(TetrisBitsHandler.PlayField[x, y, 2], 6)) {
                        TetrisBitsHandler.PlayField[x, y, 2] = (byte)(TetrisBitsHandler.PlayField[x, y, 2] + 64);
                    }

                    if (!MiscTools.CheckBit(TetrisBitsHandler.PlayField[x, y, 3], 6)) {
                        TetrisBitsHandler.PlayField[x, y, 3] = (byte)(TetrisBitsHandler.PlayField[x, y, 3] + 64);
                    }

                    // Resetting here gives the next pass a clean GemsFound, which CheckGridHor
                    // relies on when it tests for 8 before writing.
                    GemsFound[x, y, 0] = 0;

                    result[0]++;
                }

                // The rest runs for every cell, matched or not. A layer 0 or 1 value of exactly
                // 128 becomes empty, and an empty layer also clears its partner target layer (0
                // pairs with 2, 1 with 3).
                if (TetrisBitsHandler.PlayField[x, y, 0] == 128) {
                    TetrisBitsHandler.PlayField[x, y, 0] = 0;
                }

                if (TetrisBitsHandler.PlayField[x, y, 1] == 128) {
                    TetrisBitsHandler.PlayField[x, y, 1] = 0;
                }

                if (TetrisBitsHandler.PlayField[x, y, 0] == 0) {
                    TetrisBitsHandler.PlayField[x, y, 2] = 0;
                }

                if (TetrisBitsHandler.PlayField[x, y, 1] == 0) {
                    TetrisBitsHandler.PlayField[x, y, 3] = 0;
                }

                // With both layers empty, layers 4 and 5 are wiped too.
                if (TetrisBitsHandler.PlayField[x, y, 0] == 0 && TetrisBitsHandler.PlayField[x, y, 1] == 0) {
                    TetrisBitsHandler.PlayField[x, y, 4] = 0;
                    TetrisBitsHandler.PlayField[x, y, 5] = 0;
                }

                //Clear gescande variabelen
                if (TetrisBitsHandler.PlayField[x, y, 2] == 64 && TetrisBitsHandler.PlayField[x, y, 3] == 64) {
                    // Layers 2 and 3 that hold only the 64 flag also wipe layers 4 and 5.
                    TetrisBitsHandler.PlayField[x, y, 4] = 0;
                    TetrisBitsHandler.PlayField[x, y, 5] = 0;
                }

                //Clear gescande variabelen hebben we nu geschoven boven de 128
                if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[x, y, 4], 7) && MiscTools.CheckBit(TetrisBitsHandler.PlayField[x, y, 4], 6)) {
                    // Both flags are removed only when layer 4 carries 128 and 64 together,
                    // leaving the bits below 64. A value with just one of them is kept; layer 5
                    // follows the same rule.
                    TetrisBitsHandler.PlayField[x, y, 4] = (byte)(TetrisBitsHandler.PlayField[x, y, 4] - 128);
                    TetrisBitsHandler.PlayField[x, y, 4] = (byte)(TetrisBitsHandler.PlayField[x, y, 4] - 64);
                }

                if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[x, y, 5], 7) && MiscTools.CheckBit(TetrisBitsHandler.PlayField[x, y, 5], 6)) {
                    TetrisBitsHandler.PlayField[x, y, 5] = (byte)(TetrisBitsHandler.PlayField[x, y, 5] - 128);
                    TetrisBitsHandler.PlayField[x, y, 5] = (byte)(TetrisBitsHandler.PlayField[x, y, 5] - 64);
                }
            }
        }

        return result;
    }
    #endregion

    #region Checks
    //Checkt alle horizontale bewegingen
    int CheckGridHor() {
        sbyte TempCount;

        int responses = 0;

        for (sbyte y = 0; y <= 17; y++) {
            TempCount = 0;

            for (sbyte x = 0; x <= 11; x++) {
                // A run starts at any gem not yet flagged horizontally. Empty cells, and cells only
                // reserved (128) for a gem still falling into them, never start or extend a run.
                if (TempCount == 0) {
                    if (TetrisBitsHandler.PlayField[x, y, 1] > 0 && TetrisBitsHandler.PlayField[x, y, 1] < 128 && !MiscTools.CheckBit(GemsFound[x, y, 0], 3)) {
                        GemsFound[x, y, 0] = 8;
                        TempCount++;
                    }
                }
                else if (TetrisBitsHandler.PlayField[x - 1, y, 1] == TetrisBitsHandler.PlayField[x, y, 1] && TetrisBitsHandler.PlayField[x, y, 1] != 0) {
                    if (!MiscTools.CheckBit(GemsFound[x, y, 0], 3)) {
                        GemsFound[x, y, 0] = 8;
                        TempCount++;
                    }
                }
                else if (TetrisBitsHandler.PlayField[x - 1, y, 1] != TetrisBitsHandler.PlayField[x, y, 1] && TempCount < 4) {
                    // A run shorter than four is undone by clearing the 8 marks on the cells
                    // before x. The x-- below makes the loop revisit this cell as the start of a
                    // new run.
                    for (sbyte h2 = 1; h2 <= TempCount; h2++) {
                        if (MiscTools.CheckBit(GemsFound[x - h2, y, 0], 3)) {
                            GemsFound[x - h2, y, 0] = 0;
                        }
                    }

                    TempCount = 0;

                    x--;
                }
                else if (TetrisBitsHandler.PlayField[x - 1, y, 1] != TetrisBitsHandler.PlayField[x, y, 1] && TempCount >= 4) {
                    // Example: a row of 2,2,2,2,2,3 from x = 0 marks cells 0–4. At x = 5 the value
                    // differs with TempCount 5, so 5 is added and x = 5 is revisited as a new
                    // start.
                    responses += TempCount;

                    TempCount = 0;

                    x--;
                }

                // At the last column no later cell can end the run, so it is judged here. The undo
                // starts at x itself because the current cell is part of the run. After an x--
                // above, x is 10 here, so this waits for the revisit.
                if (x == 11 && TempCount < 4) {
                    for (sbyte h4 = 0; h4 < TempCount; h4++) {
                        if (MiscTools.CheckBit(GemsFound[x - h4, y, 0], 3)) {
                            GemsFound[x - h4, y, 0] = 0;
                        }
                    }

                    TempCount = 0;
                }
                else if (x == 11 && TempCount >= 4) {
                    responses += TempCount;
                }
            }
        }

        return responses;
    }

    //CHeckt alle verticale bewegingen
    int CheckGridVer() {
        // Same scan as CheckGridHor, walking each column upward. It adds and subtracts 4 instead
        // of assigning, so horizontal 8 marks on the same cells survive.
        sbyte TempCount;

        int responses = 0;

        for (sbyte x = 0; x <= 11; x++) {
            TempCount = 0;

            for (sbyte y = 0; y <= 17; y++) {
                if (TempCount == 0) {
                    if (TetrisBitsHandler.PlayField[x, y, 1] > 0 && TetrisBitsHandler.PlayField[x, y, 1] < 128 && !MiscTools.CheckBit(GemsFound[x, y, 0], 2)) {
                        GemsFound[x, y, 0] += 4;
                        TempCount++;
                    }
                }
                else if (TetrisBitsHandler.PlayField[x, y - 1, 1] == TetrisBitsHandler.PlayField[x, y, 1] && TetrisBitsHandler.PlayField[x, y, 1] != 0) {
                    if (!MiscTools.CheckBit(GemsFound[x, y, 0], 2)) {
                        GemsFound[x, y, 0] += 4;
                        TempCount++;
                    }
                }
                else if (TetrisBitsHandler.PlayField[x, y - 1, 1] != TetrisBitsHandler.PlayField[x, y, 1] && TempCount < 4) {
                    for (sbyte h2 = 1; h2 <= TempCount; h2++) {
                        if (MiscTools.CheckBit(GemsFound[x, y - h2, 0], 2)) {
                            GemsFound[x, y - h2, 0] -= 4;
                        }
                    }

                    TempCount = 0;

                    y--;
                }
                else if (TetrisBitsHandler.PlayField[x, y - 1, 1] != TetrisBitsHandler.PlayField[x, y, 1] && TempCount >= 4) {
                    responses += TempCount;

                    TempCount = 0;

                    y--;
                }

                if (y == 17 && TempCount < 4) {
                    for (sbyte h4 = 0; h4 < TempCount; h4++) {
                        if (MiscTools.CheckBit(GemsFound[x, y - h4, 0], 2)) {
                            GemsFound[x, y - h4, 0] -= 4;
                        }
                    }

                    TempCount = 0;
                }
                else if (y == 17 && TempCount >= 4) {
                    responses += TempCount;
                }
            }
        }

        return responses;
    }

    /// <summary>
    /// Walks diagonals from (x2, myCounter) toward lower x and higher y, flagging cells of the
    /// start's value with 2. Starts are limited to x2 &gt;= 3 and myCounter &lt;= 14 so four cells
    /// fit before column 0 or row 17.
    /// </summary>
    int CheckGridDiagL() {
        sbyte myTempCounter = 0;

        sbyte TempCount2 = 0;

        int responses = 0;

        bool foundEnd, firstEnd;

        for (sbyte myCounter = 0; myCounter <= 14; myCounter++) {
            for (sbyte x2 = 3; x2 <= 11; x2++) {
                firstEnd = true;
                foundEnd = false;

                myTempCounter = 0;
                TempCount2 = 0;

                // The cell at the current offset is read before any edge test. It stays in range
                // because the offset only advances when the current cell is not on the edge. Empty
                // cells and cells at 128 end the walk.
                while (TetrisBitsHandler.PlayField[x2 - myTempCounter, myCounter + myTempCounter, 1] > 0 && TetrisBitsHandler.PlayField[x2 - myTempCounter, myCounter + myTempCounter, 1] < 128 && !foundEnd) {
                    // A cell without 2 belongs to no earlier run in this direction and is counted.
                    // A cell already holding 2 lies on a run an earlier start claimed, so it gets
                    // 64 and is not counted. Example: a run of five from (8,0) scores 5 there,
                    // while start (7,1) finds 2 on every cell, adds 64 and scores nothing.
                    if (myTempCounter == 0) {
                        if (!MiscTools.CheckBit(GemsFound[x2, myCounter, 0], 1)) {
                            GemsFound[x2, myCounter, 0] += 2;
                            myTempCounter++;
                            TempCount2++;
                        }
                        else if (!MiscTools.CheckBit(GemsFound[x2, myCounter, 0], 6)) {
                            GemsFound[x2, myCounter, 0] += 64;
                            myTempCounter++;
                        }
                        else if (MiscTools.CheckBit(GemsFound[x2, myCounter, 0], 6)) {
                            myTempCounter++;
                        }
                    }
                    else if (TetrisBitsHandler.PlayField[x2 - myTempCounter, myCounter + myTempCounter, 1] == TetrisBitsHandler.PlayField[x2, myCounter, 1]) {
                        if (!MiscTools.CheckBit(GemsFound[x2 - myTempCounter, myCounter + myTempCounter, 0], 1)) {
                            GemsFound[x2 - myTempCounter, myCounter + myTempCounter, 0] += 2;

                            // At the board edge the walk stops. The last cell is counted here,
                            // so the TempCount2 check below scores a run of at least four once.
                            if (x2 - myTempCounter <= 0 || myCounter + myTempCounter >= 17) {
                                foundEnd = true;

                                if (myTempCounter >= 3) {
                                    TempCount2++;
                                    firstEnd = false;
                                }
                            }
                            else {
                                myTempCounter++;
                                TempCount2++;
                            }
                        }
                        else if (!MiscTools.CheckBit(GemsFound[x2 - myTempCounter, myCounter + myTempCounter, 0], 6)) {
                            GemsFound[x2 - myTempCounter, myCounter + myTempCounter, 0] += 64;

                            if (x2 - myTempCounter <= 0 || myCounter + myTempCounter >= 17) {
                                foundEnd = true;

                                if (myTempCounter >= 3) {
                                    firstEnd = false;
                                }
                            }
                            else {
                                myTempCounter++;
                            }
                        }
                        else if (MiscTools.CheckBit(GemsFound[x2, myCounter, 0], 6)) {
                            if (x2 - myTempCounter <= 0 || myCounter + myTempCounter >= 17) {
                                foundEnd = true;

                                if (myTempCounter >= 3) {
                                    firstEnd = false;
                                }
                            }
                            else {
                                myTempCounter++;
                            }
                        }
                    }
                    else if (TetrisBitsHandler.PlayField[x2 - myTempCounter, myCounter + myTempCounter, 1] != TetrisBitsHandler.PlayField[x2, myCounter, 1] && myTempCounter >= 4) {
                        // A mismatch after four or more cells ends a run that keeps its marks.
                        firstEnd = false;
                        foundEnd = true;
                    }
                    else if (TetrisBitsHandler.PlayField[x2 - myTempCounter, myCounter + myTempCounter, 1] != TetrisBitsHandler.PlayField[x2, myCounter, 1] && myTempCounter < 4) {
                        // A mismatch after fewer than four cells undoes this walk's marks: each
                        // cell loses 64 if it carries it, otherwise 2.
                        for (sbyte h2 = 0; h2 < myTempCounter; h2++) {
                            if (!MiscTools.CheckBit(GemsFound[x2 - h2, myCounter + h2, 0], 6)) {
                                GemsFound[x2 - h2, myCounter + h2, 0] -= 2;
                            }
                            else {
                                GemsFound[x2 - h2, myCounter + h2, 0] -= 64;
                            }
                        }

                        firstEnd = false;
                        foundEnd = true;
                    }
                }

                // Marks are also undone when the walk stopped at an empty or 128 cell before four
                // cells, or reached the edge at an offset under 3, the case where firstEnd stays
                // true.
                if ((myTempCounter < 4 && !foundEnd) || (firstEnd && foundEnd)) {
                    for (sbyte h4 = 0; h4 < myTempCounter; h4++) {
                        if (!MiscTools.CheckBit(GemsFound[x2 - h4, myCounter + h4, 0], 6)) {
                            GemsFound[x2 - h4, myCounter + h4, 0] -= 2;
                        }
                        else {
                            GemsFound[x2 - h4, myCounter + h4, 0] -= 64;
                        }
                    }
                }

                // TempCount2 counts only newly flagged cells, so a run scores once, through the
                // start that first flagged it.
                if (TempCount2 >= 4) {
                    responses += TempCount2;
                }
            }
        }

        return responses;
    }

    /// <summary>
    /// Mirror of CheckGridDiagL toward higher x, flagging with 1. Starts stop at x2 = 8 so four
    /// cells fit before column 11.
    /// </summary>
    int CheckGridDiagR() {
        sbyte myTempCounter = 0;
        sbyte TempCount2 = 0;

        bool foundEnd, firstEnd;

        int responses = 0;

        for (sbyte myCounter = 0; myCounter <= 14; myCounter++) {
            for (sbyte x2 = 0; x2 <= 8; x2++) {
                firstEnd = true;

                foundEnd = false;

                myTempCounter = 0;
                TempCount2 = 0;

                // Same walk, 64 marking and undo rules as CheckGridDiagL, with the edge at column
                // 11 or row 17.
                while (TetrisBitsHandler.PlayField[x2 + myTempCounter, myCounter + myTempCounter, 1] > 0 && TetrisBitsHandler.PlayField[x2 + myTempCounter, myCounter + myTempCounter, 1] < 128 && !foundEnd) {
                    if (myTempCounter == 0) {
                        if (!MiscTools.CheckBit(GemsFound[x2, myCounter, 0], 0)) {
                            GemsFound[x2, myCounter, 0] += 1;
                            myTempCounter++;
                            TempCount2++;
                        }
                        else if (!MiscTools.CheckBit(GemsFound[x2, myCounter, 0], 6)) {
                            GemsFound[x2, myCounter, 0] += 64;
                            myTempCounter++;
                        }
                        else if (MiscTools.CheckBit(GemsFound[x2, myCounter, 0], 6)) {
                            myTempCounter++;
                        }
                    }
                    else if (TetrisBitsHandler.PlayField[x2 + myTempCounter, myCounter + myTempCounter, 1] == TetrisBitsHandler.PlayField[x2, myCounter, 1]) {
                        if (!MiscTools.CheckBit(GemsFound[x2 + myTempCounter, myCounter + myTempCounter, 0], 0)) {
                            GemsFound[x2 + myTempCounter, myCounter + myTempCounter, 0] += 1;

                            if (x2 + myTempCounter >= 11 || myCounter + myTempCounter >= 17) {
                                foundEnd = true;

                                if (myTempCounter >= 3) {
                                    TempCount2++;
                                    firstEnd = false;
                                }
                            }
                            else {
                                myTempCounter++;
                                TempCount2++;
                            }
                        }
                        else if (!MiscTools.CheckBit(GemsFound[x2 + myTempCounter, myCounter + myTempCounter, 0], 6)) {
                            GemsFound[x2 + myTempCounter, myCounter + myTempCounter, 0] += 64;

                            if (x2 + myTempCounter >= 11 || myCounter + myTempCounter >= 17) {
                                foundEnd = true;

                                if (myTempCounter >= 3) {
                                    firstEnd = false;
                                }
                            }
                            else {
                                myTempCounter++;
                            }
                        }
                        else if (MiscTools.CheckBit(GemsFound[x2, myCounter, 0], 6)) {
                            if (x2 + myTempCounter >= 11 || myCounter + myTempCounter >= 17) {
                                foundEnd = true;

                                if (myTempCounter >= 3) {
                                    firstEnd = false;
                                }
                            }
                            else {
                                myTempCounter++;
                            }
                        }
                    }
                    else if (TetrisBitsHandler.PlayField[x2 + myTempCounter, myCounter + myTempCounter, 1] != TetrisBitsHandler.PlayField[x2, myCounter, 1] && myTempCounter >= 4) {
                        firstEnd = false;

                        foundEnd = true;
                    }
                    else if (TetrisBitsHandler.PlayField[x2 + myTempCounter, myCounter + myTempCounter, 1] != TetrisBitsHandler.PlayField[x2, myCounter, 1] && myTempCounter < 4) {
                        for (sbyte h2 = 0; h2 < myTempCounter; h2++) {
                            if (!MiscTools.CheckBit(GemsFound[x2 + h2, myCounter + h2, 0], 6)) {
                                GemsFound[x2 + h2, myCounter + h2, 0] -= 1;
                            }
                            else if (MiscTools.CheckBit(GemsFound[x2 + h2, myCounter + h2, 0], 6)) {
                                GemsFound[x2 + h2, myCounter + h2, 0] -= 64;
                            }
                        }

                        firstEnd = false;

                        foundEnd = true;
                    }
                }

                if ((myTempCounter < 4 && !foundEnd) || (firstEnd && foundEnd)) {
                    for (sbyte h4 = 0; h4 < myTempCounter; h4++) {
                        if (!MiscTools.CheckBit(GemsFound[x2 + h4, myCounter + h4, 0], 6)) {
                            GemsFound[x2 + h4, myCounter + h4, 0] -= 1;
                        }
                        else if (MiscTools.CheckBit(GemsFound[x2 + h4, myCounter + h4, 0], 6)) {
                            GemsFound[x2 + h4, myCounter + h4, 0] -= 64;
                        }
                    }
                }

                if (TempCount2 >= 4) {
                    responses += TempCount2;
                }
            }
        }

        return responses;
    }
    #endregion
}

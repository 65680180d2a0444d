/*
 * Keeps the one shared 12-by-18 board of a falling-block game. It answers two questions about it:
 * would the active piece hit something at a given position and move, and where do the four tiles
 * of a landed piece go. Collider reads the piece type and rotation from TetrisObject and hands
 * each of the piece's four tile centres to CheckCollide, which maps world units to a grid cell and
 * stops at the first blocked one. CreateBits runs as a coroutine and places a landed piece through
 * CreateOneBit, which clones a sprite per tile and writes the grid. One frame later it clears
 * Creating and raises CreateControls. Both paths use the same mapping: shift by MainGame.ShiftX
 * and ShiftY, 32 units per cell, row 0 at the bottom.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The instance fields are only scratch space for one Collider call. The board, the block type and
/// the flags are static, so they are shared by every instance and by any other class that reads
/// them.
/// </summary>
public class TetrisBitsHandler : MonoBehaviour {

    /// <summary>
    /// Prefab cloned once per tile in CreateOneBit, keeping the prefab's own rotation. It must be
    /// assigned before CreateBits runs, because each placed tile calls Instantiate on it.
    /// </summary>
    public tk2dSprite myTetrisBit;
    /// <summary>
    /// Set only by Collider when the caller passes 64. It switches CheckCollide from testing a
    /// tile's own cell to testing the cell below it. It also turns on the rule for tiles that sit
    /// above the top row.
    /// </summary>
    private bool LowerCheck;
    /// <summary>
    /// Copy of TetrisObject.MyBlockRotate taken at the start of each Collider call, and it chooses
    /// the outer switch. Only values 0 to 3 have cases; any other value leaves the result false.
    /// </summary>
    private byte tempRotate;
    /// <summary>
    /// The running result of Collider. Every tile test after the first runs only while this is
    /// still false. That matters because CheckCollide can return this field as its own answer.
    /// </summary>
    private bool tempBool;

    /// <summary>
    /// Indexed [column, row, layer], with columns 0 to 11 and rows 0 to 17, row 0 being the lowest.
    /// Layer 0 holds 0 for an empty cell or block type plus one for a filled cell, and CheckCollide
    /// treats any nonzero value as filled. Layer 2 holds the per-tile code passed to CreateOneBit.
    /// This class never touches the other layers.
    /// </summary>
    private static byte[,,] myPlayField = new byte[12, 18, 6];
    /// <summary>
    /// Cleared in Start and at the end of CreateBits. Nothing in this class sets it to true.
    /// </summary>
    public static bool Creating { get; set; }
    /// <summary>
    /// Raised at the end of CreateBits, one frame after the tiles are written, and cleared in
    /// Start.
    /// </summary>
    public static bool CreateControls { get; set; }

    /// <summary>
    /// The setter replaces the whole array, not its contents. CheckCollide and CreateOneBit index
    /// with fixed limits of 11 columns and 17 rows and write layer 2. Any replacement therefore
    /// needs at least 12 by 18 by 3 entries, or those indexes will throw.
    /// </summary>
    public static byte[,,] PlayField { get { return myPlayField; } set { myPlayField = value; } }
    /// <summary>
    /// Block type of the piece being written, set by CreateBits before any tile is placed.
    /// CreateOneBit stores it plus one, so type 0 still marks a cell as filled.
    /// </summary>
    public static byte UseBlock { get; set; }
    /// <summary>
    /// Rotation of the last piece passed to CreateBits. This class writes it but never reads it.
    /// </summary>
    public static byte PrevRotate { get; set; }

    /// <summary>
    /// The flags are static, so any instance whose Start runs resets them for every reader.
    /// </summary>
    void Start()
    {
        Creating = false;
        CreateControls = false; 
    }

    void Update()
    {
     
    }

    /// <summary>
    /// Maps one tile centre to a cell and reports whether that tile is blocked. There are three
    /// modes. With tempMove -1 or +1 it tests the neighbouring column in the same row. With
    /// tempMove 0 and no LowerCheck it tests the tile's own cell. With LowerCheck it tests the cell
    /// below, and there the floor counts as blocked. Positions outside the field follow the rules
    /// further down.
    /// </summary>
    bool CheckCollide(Vector3 tempPos, sbyte tempMove)
    {
        // Moves the point from world units into field units, where one cell is 32 units and the
        // field's corner sits near zero. The same offset appears in CreateOneBit, so a tile tested
        // here and a tile placed there map to the same cell.
        tempPos += new Vector3(176 - MainGame.ShiftX, 261 - MainGame.ShiftY, 0);
        // The +1 gives a one-unit margin before the division. For example, a shifted x of 94 gives
        // 95 / 32 = 2.97, which truncates to column 2, while a shifted x of 95 gives exactly
        // column 3.
        sbyte XPos = (sbyte)((tempPos.x + 1) / 32);
        // The row index grows upward: the lower-check branch looks at YPos - 1 for the cell
        // beneath. So row 0 is the floor row and row 17 is the top.
        sbyte YPos = (sbyte)((tempPos.y + 1) / 32);
        // The sbyte cast truncates toward zero, so shifted values down to about -32 would still
        // round to index 0. This early return reports anything at or below -30 on either axis as
        // blocked before that rounding happens. Values between -30 and 0 still land in column or
        // row 0.
        if (tempPos.x <= -30 || tempPos.y <= -30)
            return true;
        // Inside the field: both indexes are valid for PlayField, so the neighbour, own-cell and
        // below-cell reads that follow cannot go out of range on this axis pair.
        if (XPos >= 0 && YPos >= 0 && XPos <= 11 && YPos <= 17)
        { 
            // A sideways move tests the neighbouring column in the same row, when that column lies
            // in the field; the walls themselves are left to MoveObject's bounds check.
            if (tempMove != 0 && XPos >= 0 && YPos >= 0)
                if (XPos + tempMove >= 0 && XPos + tempMove <= 11)
                    if (PlayField[XPos + tempMove, YPos, 0] > 0)
                        return true;
            // A downward test has tempMove 0. For example, a tile in row 0 under LowerCheck gets
            // YPos - 1 = -1 and is reported blocked by the floor. The same tile in row 5 is
            // blocked only if row 4 of its column is filled.
            if (tempMove == 0)
                if (!LowerCheck)
                { if (PlayField[XPos, YPos, 0] > 0) return true; }
                else {
                    // Guards the row index before reading the cell below. Without this, a tile
                    // resting on the floor row would read row -1 and throw.
                    if (YPos - 1 >= 0)
                    {
                        // Any nonzero type in layer 0 counts as support, whatever block left it
                        // there.
                        if (PlayField[XPos, YPos - 1, 0] > 0) return true;
                    }
                    else return true;
                }
        }
        else
        {
            // Outside the field during a downward test, a tile exactly one row above the top (row
            // 18) is blocked only by a filled top cell in its column. A tile in row 19 or higher
            // returns tempBool. In every call from Collider that value is false, because Collider
            // resets it and only calls again while it stays false. So those tiles never stop a
            // piece from dropping.
            if (YPos >= 18 && LowerCheck)
            {
                // Row 18 reads row 17 of the same column. This lets a piece whose upper tiles
                // still stick out above the field land on a stack that reaches the top.
                if (YPos == 18)
                {
                    if (PlayField[XPos, YPos - 1, 0] > 0)
                        return true;
                    else return false;
                }
                else return tempBool;
            }
            
            // This is reached when the column is outside 0 to 11 or the row is negative. A tile
            // whose own position lies there, at row 17 or below, is reported blocked. Rows 18 and
            // up without LowerCheck fall through to false, so tiles above the top never block a
            // sideways move or an own-cell test.
            if (YPos <= 17) return true;
        }
        // Reached when no test found a filled cell, or when the tile lies above the field outside
        // the lower-check rules.
        return false;
    }

    /// <summary>
    /// Public entry that tests the whole active piece at tempPos. tempMove is -1 or +1 for a
    /// sideways test, 0 for an own-cell test, or 64 for the landing test. It reads
    /// TetrisObject.MyBlock and MyBlockRotate, so those must already describe the piece at tempPos.
    /// It returns true at the first blocked tile and false when all pass or when the block or
    /// rotation has no case.
    /// </summary>
    public bool Collider(Vector3 tempPos, sbyte tempMove)
    {
        // Rotation is read from shared state, not passed in. A caller testing a rotated placement
        // must update TetrisObject.MyBlockRotate first.
        tempRotate = TetrisObject.MyBlockRotate;
        // Both fields outlive the call, so they must be reset here. A stale LowerCheck would turn
        // a sideways test into a below-cell test. A stale true tempBool would skip every tile test
        // and return true at once.
        LowerCheck = false;
        tempBool = false;
        // 64 is a marker, not a distance. It becomes a below-cell test with tempMove 0. That
        // disables the neighbour-column test in CheckCollide and every extra row-above test here,
        // since those all require tempMove != 0.
        if (tempMove == 64)
        {
            tempMove = 0;
            LowerCheck = true;
        }

        // Each inner case lists the four tile centres of one block in one rotation as offsets from
        // tempPos. Steps are whole 32-unit cells, or 16-unit halves where the piece has an even
        // width along that axis. Each test after the first runs only while nothing has been hit.
        switch (tempRotate)
        {
            #region Vertical
            case 0:
                // Shift is 16 when this block's tile centres sit an odd multiple of 16 above or
                // below tempPos in this rotation, and 0 when they sit on whole 32-unit steps. For
                // example, the vertical bar's tiles are at -48, -16, 16 and 48, so Shift is 16.
                // Blocks 2 and 5 here use -32, 0 and 32, so Shift is 0.
                byte Shift = 16;
                if (TetrisObject.MyBlock == 2 || TetrisObject.MyBlock == 5) Shift = 0;
                switch (TetrisObject.MyBlock)
                {
                    // Vertical bar: four tiles stacked in one column, one cell apart. The piece's
                    // own tiles fill every cell between the lowest and the highest.
                    case 0:
                        // tempBool is a field, not a local. CheckCollide reads it back when a
                        // lower check lands above the top row, so it holds the result of the
                        // previous tile tested, or false for the first.
                        tempBool = CheckCollide(tempPos + new Vector3(0, -48, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, 48, 0), tempMove);

                        // The modulus asks whether the tiles sit exactly on a row, and the (int)
                        // cast drops any fraction first. If not, CheckCollide rounds each tile
                        // into the lower row it overlaps, so the row above must also be checked
                        // for a sideways move. For example, with tempPos.y + 261 - ShiftY at 112,
                        // adding 16 gives 128, which is aligned, and the test is skipped. At 120
                        // it gives 136, leaving 8, so the cell above the top tile at +80 is
                        // tested.
                        if (tempMove != 0)
                        if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(0, 80, 0), tempMove);
                        break;
                    // Two tiles on the lower row at x -32 and 0, and two on the upper row at 0 and
                    // 32. A sideways move checks one row up only from the tiles nearest the moving
                    // side.
                    case 1:
                        tempBool = CheckCollide(tempPos + new Vector3(-32, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(32, 16, 0), tempMove);
                        // For a left move, the cells above the lower-left tile (-32, 16) and above
                        // the upper-middle tile (0, 48) are tested. A right move tests the cells
                        // above both upper tiles, (0, 48) and (32, 48). The cell (0, 16) is never
                        // tested because it is part of the piece.
                        if (tempMove == -1)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(-32, 16, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(0, 48, 0), tempMove);
                        }
                        else
                            if (tempMove == 1)
                            {
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(0, 48, 0), tempMove);
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(32, 48, 0), tempMove);
                            }
                        break;
                    // Shift is 0 here. Three tiles stand in the column at x +16, and a fourth sits
                    // beside the bottom one at x -16. The extra tests cover the cell above the
                    // column top (16, 64) and the cell above the side tile (-16, 0). Both
                    // directions test the same cells.
                    case 2:
                        tempBool = CheckCollide(tempPos + new Vector3(16, -32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, -32, 0), tempMove);
                        if (tempMove == -1)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(16, 64, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(-16, 0, 0), tempMove);
                        }
                        else
                            if (tempMove == 1)
                            {
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(16, 64, 0), tempMove);
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(-16, 0, 0), tempMove);
                            }
                        break;
                    // Lower row at x 0 and 32, upper row at x -32 and 0. A left move tests above
                    // the upper tiles, (-32, 48) and (0, 48). A right move also tests (32, 16),
                    // the cell above the lower-right tile.
                    case 3:
                        tempBool = CheckCollide(tempPos + new Vector3(0, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(32, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-32, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, 16, 0), tempMove);
                        if (tempMove == -1)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(-32, 48, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(0, 48, 0), tempMove);
                        }
                        else
                            if (tempMove == 1)
                            {
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(32, 16, 0), tempMove);
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(-32, 48, 0), tempMove);
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(0, 48, 0), tempMove);
                            }
                        break;
                    // Two-by-two square. The only cells above it that are not part of it are the
                    // two over its top tiles. Both directions test the same pair, which is why a
                    // single tempMove != 0 guard covers them.
                    case 4:
                        tempBool = CheckCollide(tempPos + new Vector3(-16, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 16, 0), tempMove);

                        if (tempMove != 0)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(-16, 48, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(16, 48, 0), tempMove);
                        }
                        break;
                    // Shift is 0. Three tiles stand in the column at x -16, and a fourth sits at
                    // the bottom right (16, -32). A left move tests only above the column (-16,
                    // 64). A right move also tests (16, 0), the cell above the lone tile.
                    case 5:
                        tempBool = CheckCollide(tempPos + new Vector3(-16, 32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, -32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, -32, 0), tempMove);
                        if (tempMove == -1)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(-16, 64, 0), tempMove);
                        }
                        else
                            if (tempMove == 1)
                            {
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(-16, 64, 0), tempMove);
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(16, 0, 0), tempMove);
                            }
                        break;
                    // Three tiles across the lower row at x -32, 0 and 32, plus one above the
                    // middle. A left move tests (-32, 16) over the left tile and (0, 48) over the
                    // raised tile. A right move tests (32, 16) and (0, 48) instead.
                    case 6:
                        tempBool = CheckCollide(tempPos + new Vector3(-32, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(32, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, 16, 0), tempMove);

                        if (tempMove == -1)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(-32, 16, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(0, 48, 0), tempMove);
                        }
                        else
                            if (tempMove == 1)
                            {
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(32, 16, 0), tempMove);
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(0, 48, 0), tempMove);
                            }

                        break;
                }
                // Leaves the rotation switch. tempBool now holds the answer, or its reset value of
                // false when MyBlock had no case.
                break;
            #endregion
            #region Horizontal
            // A quarter turn swaps which axis has half-cell offsets. So Shift flips relative to
            // rotation 0 for most blocks, while the square, block 4, keeps 16 in every rotation.
            // For example, the horizontal bar's tiles all sit at y offset 0, giving Shift 0.
            case 1:
                Shift = 0;
                if (TetrisObject.MyBlock == 2 || TetrisObject.MyBlock == 5 || TetrisObject.MyBlock == 4) Shift = 16;
                switch (TetrisObject.MyBlock)
                {
                    // Horizontal bar: all four tiles share one row. Every tile has an open cell
                    // above it, so a sideways move between rows tests all four cells one row up.
                    case 0:
                        tempBool = CheckCollide(tempPos + new Vector3(-48, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(48, 0, 0), tempMove);

                        if (tempMove != 0)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(-48, 32, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(-16, 32, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(16, 32, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(48, 32, 0), tempMove);
                        }
                        break;
                    // Column at x -16 covering rows 0 and +32, and column at x +16 covering -32
                    // and 0. A left move tests only (-16, 64), above the higher column. A right
                    // move also tests (16, 32), above the lower column's top.
                    case 1:
                        tempBool = CheckCollide(tempPos + new Vector3(-16, 32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, -32, 0), tempMove);
                        if (tempMove == -1)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(-16, 64, 0), tempMove);
                        }
                        else
                            if (tempMove == 1)
                            {
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(-16, 64, 0), tempMove);
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(16, 32, 0), tempMove);
                            }
                        break;
                    // Three tiles across at y -16, plus one above the left end at (-32, 16). A
                    // left move tests only above that raised tile, at (-32, 48). A right move also
                    // tests the two cells above the rest of the row, (32, 16) and (0, 16).
                    case 2:
                        tempBool = CheckCollide(tempPos + new Vector3(32, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-32, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-32, 16, 0), tempMove);
                        if (tempMove == -1)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(-32, 48, 0), tempMove);
                        }
                        else
                            if (tempMove == 1)
                            {
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(32, 16, 0), tempMove);
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(0, 16, 0), tempMove);
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(-32, 48, 0), tempMove);
                            }
                        break;
                    // Column at x -16 covering -32 and 0, and column at x +16 covering 0 and +32.
                    // A left move tests above both column tops, (-16, 32) and (16, 64). A right
                    // move tests only (16, 64).
                    case 3:
                        tempBool = CheckCollide(tempPos + new Vector3(-16, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, -32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 0, 0), tempMove);
                        if (tempMove == -1)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(-16, 32, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(16, 64, 0), tempMove);
                        }
                        else
                            if (tempMove == 1)
                            {
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(16, 64, 0), tempMove);
                            }
                        break;
                    // The same square as in every rotation, listed in a different order. Because
                    // testing stops at the first hit and each test only reads the board, the order
                    // does not change the result.
                    case 4:
                        tempBool = CheckCollide(tempPos + new Vector3(-16, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, -16, 0), tempMove);
                        if (tempMove != 0)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(-16, 48, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(16, 48, 0), tempMove);
                        }
                        break;
                    // Three tiles across at y +16, plus one below the left end at (-32, -16). The
                    // three cells above the top row are tested for either direction. The lower
                    // tile's upper neighbour is part of the piece.
                    case 5:
                        tempBool = CheckCollide(tempPos + new Vector3(32, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-32, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-32, -16, 0), tempMove);
                        if (tempMove != 0)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(32, 48, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(0, 48, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(-32, 48, 0), tempMove);
                        }
                        break;
                    // Three tiles in the column at x -16, plus one at (16, 0) beside the middle. A
                    // left move tests above the column (-16, 64). A right move also tests (16,
                    // 32), above the side tile.
                    case 6:
                        tempBool = CheckCollide(tempPos + new Vector3(-16, 32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, -32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 0, 0), tempMove);
                        if (tempMove == -1)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(-16, 64, 0), tempMove);
                        }
                        else
                            if (tempMove == 1)
                            {
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(-16, 64, 0), tempMove);
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) 
                                    tempBool = CheckCollide(tempPos + new Vector3(16, 32, 0), tempMove);
                            }
                        break;
                }
                break;
            #endregion
            #region Upside-down
            // Same Shift rule as rotation 0: both have the same vertical spacing of tile centres.
            case 2:
                Shift = 16;
                if (TetrisObject.MyBlock == 2 || TetrisObject.MyBlock == 5) Shift = 0;
                switch (TetrisObject.MyBlock)
                {
                    // The same four cells as the vertical bar in rotation 0, in reverse order.
                    // Since the order only decides which tile is read first, the result matches
                    // rotation 0 at the same position.
                    case 0:
                        tempBool = CheckCollide(tempPos + new Vector3(0, 48, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, -48, 0), tempMove);

                        if (tempMove != 0)
                        if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(0, 80, 0), tempMove);
                        break;
                    // Turning this block by half a turn lands on the same four cells as rotation
                    // 0, and the extra sideways tests cover the same cells too. Only their order
                    // differs.
                    case 1:
                        tempBool = CheckCollide(tempPos + new Vector3(32, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0,16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-32, -16, 0), tempMove);
                        if (tempMove == -1)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(-32, 16, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(0, 48, 0), tempMove);
                        }
                        else
                            if (tempMove == 1)
                            {
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(0, 48, 0), tempMove);
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(32, 48, 0), tempMove);
                            }
                        break;
                    // Shift is 0. Column of three at x -16, plus one at the top right (16, 32).
                    // Both directions test the cells above the two top tiles, (-16, 64) and (16,
                    // 64).
                    case 2:
                        tempBool = CheckCollide(tempPos + new Vector3(-16, 32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, -32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 32, 0), tempMove);
                        if (tempMove != 0) {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(-16, 64, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(16, 64, 0), tempMove);
                        }
                        break;
                    // Again the same four cells as rotation 0 for this block. The extra tests
                    // match rotation 0's: (0, 48) and (-32, 48) for a left move, plus (32, 16) for
                    // a right move.
                    case 3:
                        tempBool = CheckCollide(tempPos + new Vector3(0, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-32, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(32, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, -16, 0), tempMove);
                        if (tempMove == -1)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(0, 48, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(-32, 48, 0), tempMove);
                        }
                        else
                            if (tempMove == 1)
                            {
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(0, 48, 0), tempMove);
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(-32, 48, 0), tempMove);
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(32, 16, 0), tempMove);
                            }
                        break;
                    // The square, with its four tiles listed in yet another order; the cells and
                    // the extra tests match the other rotations.
                    case 4:
                        tempBool = CheckCollide(tempPos + new Vector3(16, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, -16, 0), tempMove);
                        if (tempMove != 0)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(16, 48, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(-16, 48, 0), tempMove);
                        }
                        break;
                    // Shift is 0. Column of three at x +16, plus one at the top left (-16, 32).
                    // Both directions test above the two top tiles, (16, 64) and (-16, 64).
                    case 5:
                        tempBool = CheckCollide(tempPos + new Vector3(16, -32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, 32, 0), tempMove);
                        if (tempMove != 0)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(16, 64, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(-16, 64, 0), tempMove);
                        }
                        break;
                    // Three tiles across at y +16, plus one below the middle at (0, -16). The
                    // three cells above the top row are tested for either direction.
                    case 6:
                        tempBool = CheckCollide(tempPos + new Vector3(32, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-32, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, -16, 0), tempMove);
                        if (tempMove != 0)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(32, 48, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(0, 48, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(-32, 48, 0), tempMove);
                        }
                        break;
                }
                break;
            #endregion
            #region Horizontal Flipped
            // Shift follows the rotation 1 rule. The rotations 1 and 3 cases of these blocks all
            // lay their tiles out in whole-cell or half-cell steps the same way.
            case 3:
                Shift = 0;
                if (TetrisObject.MyBlock == 2 || TetrisObject.MyBlock == 5 || TetrisObject.MyBlock == 4) Shift = 16;
                switch (TetrisObject.MyBlock)
                {
                    // The same cells as the horizontal bar in rotation 1, reversed, with all four
                    // cells above tested for a sideways move between rows.
                    case 0:
                        tempBool = CheckCollide(tempPos + new Vector3(48, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-48, 0, 0), tempMove);

                        if (tempMove != 0)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(48, 32, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(16, 32, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(-16, 32, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(-48, 32, 0), tempMove);
                        }
                        break;
                    // The same four cells as this block in rotation 1. A left move tests (-16, 64)
                    // and a right move adds (16, 32), as there.
                    case 1:
                        tempBool = CheckCollide(tempPos + new Vector3(16, -32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, 32, 0), tempMove);
                        if (tempMove == -1)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(-16, 64, 0), tempMove);
                        }
                        else
                            if (tempMove == 1)
                            {
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(16, 32, 0), tempMove);
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(-16, 64, 0), tempMove);
                            }
                        break;
                    // Three tiles across at y +16, plus one below the right end at (32, -16). The
                    // three cells above the row are tested for either direction.
                    case 2:
                        tempBool = CheckCollide(tempPos + new Vector3(-32, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(32, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(32, -16, 0), tempMove);
                        if (tempMove != 0)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(-32, 48, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(0, 48, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(32, 48, 0), tempMove);
                        }
                        break;
                    // The same four cells as this block in rotation 1. A left move tests (16, 64)
                    // and (-16, 32), and a right move tests only (16, 64).
                    case 3:
                        tempBool = CheckCollide(tempPos + new Vector3(16, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, -32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, 0, 0), tempMove);
                        if (tempMove == -1)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(16, 64, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(-16, 32, 0), tempMove);
                        }
                        else
                            if (tempMove == 1)
                            {
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(16, 64, 0), tempMove);
                            }
                        break;
                    // The square once more. With Shift 16 and tiles at ±16, the alignment test
                    // here is the same as in every other rotation of this block.
                    case 4:
                        tempBool = CheckCollide(tempPos + new Vector3(16, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, 16, 0), tempMove);

                        if (tempMove != 0)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(16, 48, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(-16, 48, 0), tempMove);
                        }
                        break;
                    // Three tiles across at y -16, plus one above the right end at (32, 16). A
                    // left move tests (-32, 16), (0, 16) and (32, 48). A right move tests only
                    // (32, 48), above the raised tile.
                    case 5:
                        tempBool = CheckCollide(tempPos + new Vector3(-32, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(0, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(32, -16, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(32, 16, 0), tempMove);
                        if (tempMove == -1)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(-32, 16, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(0, 16, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(32, 48, 0), tempMove);
                        }
                        else
                            if (tempMove == 1)
                            {
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) 
                                    tempBool = CheckCollide(tempPos + new Vector3(32, 48, 0), tempMove);
                            }
                        break;
                    // Column of three at x +16, plus one at (-16, 0) beside the middle. A left
                    // move tests above the column (16, 64) and above the side tile (-16, 32). A
                    // right move tests only (16, 64).
                    case 6:
                        tempBool = CheckCollide(tempPos + new Vector3(16, -32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 0, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(16, 32, 0), tempMove);
                        if (!tempBool)
                            tempBool = CheckCollide(tempPos + new Vector3(-16, 0, 0), tempMove);
                        if (tempMove == -1)
                        {
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0) tempBool = CheckCollide(tempPos + new Vector3(16, 64, 0), tempMove);
                            if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                tempBool = CheckCollide(tempPos + new Vector3(-16, 32, 0), tempMove);
                        }
                        else
                            if (tempMove == 1)
                            {
                                if (!tempBool && (int)(tempPos.y + 261 - MainGame.ShiftY + Shift) % 32 != 0)
                                    tempBool = CheckCollide(tempPos + new Vector3(16, 64, 0), tempMove);
                            }
                        break;
                }
                break;
            #endregion
        }
        // Returns true as soon as any tile or extra cell was blocked. An unknown block or rotation
        // returns the false value set at the top.
        return tempBool;
    }

    /// <summary>
    /// Places one tile: it clones the sprite at tempPos and records the tile in the cell found by
    /// the same mapping CheckCollide uses. bitBits is stored unchanged in layer 2; this class never
    /// reads it back.
    /// </summary>
    void CreateOneBit(Vector3 tempPos, sbyte bitBits)
    {
        // The sprite is created before the row is checked, so a tile that triggers game over is
        // still shown above the field.
        Instantiate(myTetrisBit, tempPos, myTetrisBit.transform.rotation);
        // Same shift and +1 margin as in CheckCollide, but without its early return for values at
        // or below -30.
        tempPos += new Vector3(176 - MainGame.ShiftX,261 - MainGame.ShiftY,0);
        sbyte XPos = (sbyte)((tempPos.x+1)/32);
        sbyte YPos = (sbyte)((tempPos.y+1)/32);

        // Row 18 or above means the tile lies past the top. Setting MyGameOver and GameState 54
        // ends the round instead of writing out of bounds. A negative column or row is not
        // guarded and would throw.
        if (YPos <= 17)
        {
            // Writes block type plus one, so an empty cell, which is 0, differs from a cell
            // holding block 0.
            PlayField[XPos, YPos, 0] = (byte)(UseBlock + 1);
            PlayField[XPos, YPos, 2] = (byte)(bitBits);
        }
        else { MainGame.MyGameOver = true; MainGame.GameState = 54; }
    }

    /// <summary>
    /// Coroutine that writes a landed piece of type tempBlock and rotation tempRot into the board,
    /// at the column tempPos.x and the row under tempPos.y. Unknown block or rotation values place
    /// no tiles but still change the flags at the end.
    /// </summary>
    public IEnumerator CreateBits(Vector3 tempPos, byte tempBlock, byte tempRot)
    {
        // Both are stored before any tile is placed, because CreateOneBit reads UseBlock for every
        // tile.
        PrevRotate = tempRot;
        UseBlock = tempBlock;
        Vector3 calcPos;
        calcPos.x = tempPos.x;
        // Snaps y to a whole cell, then moves it 11 units down. For example, tempPos.y = 100 gives
        // 100 / 32 = 3.125, truncated to 3, so 96 - 11 = 85. For negative values the short cast
        // truncates toward zero: -40 gives -1, then -32 - 11 = -43.
        calcPos.y = ((short)((tempPos.y) / 32)) * 32 - 11;
        // Only the sprite's depth uses z; the cell mapping ignores it.
        calcPos.z = 1;
        // Each case moves calcPos step by step through the four tile centres; the offsets in the
        // comments below are measured from the snapped point. If one tile lands in row 18 or
        // above, CreateOneBit sets game over, but the remaining tiles of the piece are still
        // placed.
        switch (UseBlock)
        {
            #region I
            case 0:
                switch (tempRot)
                {
                    case 0:
                        // Vertical bar: one column, tiles at y -32, 0, +32 and +64. With a snapped
                        // y of 85 they land at 53, 85, 117 and 149.
                        calcPos.y -= 32; CreateOneBit(calcPos, 4);
                        calcPos.y += 32; CreateOneBit(calcPos, 21);
                        calcPos.y += 32; CreateOneBit(calcPos, 22);
                        calcPos.y += 32; CreateOneBit(calcPos, 19);
                        break;
                    case 1:
                        // Horizontal bar: tiles at x -48, -16, +16 and +48, all one row above the
                        // snapped point.
                        calcPos.x -= 48; calcPos.y += 32; CreateOneBit(calcPos, 8);
                        calcPos.x += 32; CreateOneBit(calcPos, 41);
                        calcPos.x += 32; CreateOneBit(calcPos, 42);
                        calcPos.x += 32; CreateOneBit(calcPos, 35);
                        break;
                    case 2:
                        // The same cells as rotation 0, walked bottom to top again; only the
                        // stored codes differ.
                        calcPos.y -= 32; CreateOneBit(calcPos, 7);
                        calcPos.y += 32; CreateOneBit(calcPos, 22);
                        calcPos.y += 32; CreateOneBit(calcPos, 21);
                        calcPos.y += 32; CreateOneBit(calcPos, 16);
                        break;
                    case 3:
                        // The same cells as rotation 1, walked left to right again; only the
                        // stored codes differ.
                        calcPos.x -= 48; calcPos.y += 32; CreateOneBit(calcPos, 11);
                        calcPos.x += 32; CreateOneBit(calcPos, 42);
                        calcPos.x += 32; CreateOneBit(calcPos, 41);
                        calcPos.x += 32; CreateOneBit(calcPos, 32);
                        break;
                }
                break;
            #endregion
            #region S
            case 1:
                switch (tempRot)
                {
                    case 0:
                        // Tiles at (-32, 0), (0, 0), (0, 32) and (32, 32): two on the lower row
                        // and two shifted right on the row above.
                        calcPos.x -= 32; CreateOneBit(calcPos, 8);
                        calcPos.x += 32; CreateOneBit(calcPos, 37);
                        calcPos.y += 32; CreateOneBit(calcPos, 26);
                        calcPos.x += 32; CreateOneBit(calcPos, 35);
                        break;
                    case 1:
                        // Tiles at (16, 0), (16, 32), (-16, 32) and (-16, 64): a column pair on
                        // the right and a higher column pair on the left.
                        calcPos.x += 16; CreateOneBit(calcPos, 7);
                        calcPos.y += 32; CreateOneBit(calcPos, 50);
                        calcPos.x -= 32; CreateOneBit(calcPos, 13);
                        calcPos.y += 32; CreateOneBit(calcPos, 16);
                        break;
                    case 2:
                        // Tiles at (32, 32), (0, 32), (0, 0) and (-32, 0), the same cells as
                        // rotation 0 listed from the other end, with different codes.
                        calcPos.x += 32; calcPos.y += 32; CreateOneBit(calcPos, 32);
                        calcPos.x -= 32; CreateOneBit(calcPos, 25);
                        calcPos.y -= 32; CreateOneBit(calcPos, 38);
                        calcPos.x -= 32; CreateOneBit(calcPos, 11);
                        break;
                    case 3:
                        // Tiles at (-16, 64), (-16, 32), (16, 32) and (16, 0), the same cells as
                        // rotation 1 in another order, with different codes.
                        calcPos.x -= 16; calcPos.y += 64; CreateOneBit(calcPos, 19);
                        calcPos.y -= 32; CreateOneBit(calcPos, 14);
                        calcPos.x += 32; CreateOneBit(calcPos, 49);
                        calcPos.y -= 32; CreateOneBit(calcPos, 4);
                        break;
                }
                break;
            #endregion
            #region J
            case 2:
                switch (tempRot)
                {
                    case 0:
                        // Tiles at (16, 0), (16, 32) and (16, 64) in one column, then a jump back
                        // down to (-16, 0) for the foot beside the bottom.
                        calcPos.x += 16; CreateOneBit(calcPos, 36);
                        calcPos.y += 32; CreateOneBit(calcPos, 21);
                        calcPos.y += 32; CreateOneBit(calcPos, 18);
                        calcPos.x -= 32; calcPos.y -= 64; CreateOneBit(calcPos, 11);
                        break;
                    case 1:
                        // Tiles at (-32, 0), (0, 0) and (32, 0) along one row, then (-32, 32)
                        // above the left end.
                        calcPos.x -= 32; CreateOneBit(calcPos, 12);
                        calcPos.x += 32; CreateOneBit(calcPos, 41);
                        calcPos.x += 32; CreateOneBit(calcPos, 34);
                        calcPos.x -= 64; calcPos.y += 32; CreateOneBit(calcPos, 19);
                        break;
                    case 2:
                        // Tiles at (-16, 64), (-16, 32) and (-16, 0) down one column, then a jump
                        // up to (16, 64) beside the top.
                        calcPos.x -= 16; calcPos.y += 64; CreateOneBit(calcPos, 24);
                        calcPos.y -= 32; CreateOneBit(calcPos, 21);
                        calcPos.y -= 32; CreateOneBit(calcPos, 6);

                        calcPos.x += 32; calcPos.y += 64; CreateOneBit(calcPos, 35);
                        break;
                    case 3:
                        // Tiles at (32, 32), (0, 32) and (-32, 32) along the upper row, then (32,
                        // 0) below the right end.
                        calcPos.x += 32; calcPos.y += 32; CreateOneBit(calcPos, 48);
                        calcPos.x -= 32; CreateOneBit(calcPos, 41);
                        calcPos.x -= 32; CreateOneBit(calcPos, 10);

                        calcPos.x += 64; calcPos.y -= 32; CreateOneBit(calcPos, 7);
                        break;
                }
                break;
            #endregion
            #region Z
            case 3:
                switch (tempRot)
                {
                    case 0:
                        // Tiles at (0, 0) and (32, 0) on the lower row, then (-32, 32) and (0, 32)
                        // on the row above, shifted left.
                        CreateOneBit(calcPos, 12);
                        calcPos.x += 32; CreateOneBit(calcPos, 33);
                        calcPos.x -= 64; calcPos.y += 32; CreateOneBit(calcPos, 10);
                        calcPos.x += 32; CreateOneBit(calcPos, 51);
                        break;
                    case 1:
                        // Tiles at (-16, 32) and (-16, 0) in the left column, then (16, 64) and
                        // (16, 32) in the right column, one row higher.
                        calcPos.x -= 16; calcPos.y += 32; CreateOneBit(calcPos, 24);
                        calcPos.y -= 32; CreateOneBit(calcPos, 5);
                        calcPos.x += 32; calcPos.y += 64; CreateOneBit(calcPos, 18);
                        calcPos.y -= 32; CreateOneBit(calcPos, 39);
                        break;
                    case 2:
                        // Tiles at (0, 32), (-32, 32), (32, 0) and (0, 0), the same cells as
                        // rotation 0 with different codes.
                        calcPos.y += 32; CreateOneBit(calcPos, 48);
                        calcPos.x -= 32; CreateOneBit(calcPos, 9);
                        calcPos.x += 64; calcPos.y -= 32; CreateOneBit(calcPos, 34);
                        calcPos.x -= 32; CreateOneBit(calcPos, 15);
                        break;
                    case 3:
                        // Tiles at (16, 32), (16, 64), (-16, 0) and (-16, 32), the same cells as
                        // rotation 1 with different codes.
                        calcPos.x += 16; calcPos.y += 32; CreateOneBit(calcPos, 36);
                        calcPos.y += 32; CreateOneBit(calcPos, 17);
                        calcPos.x -= 32; calcPos.y -= 64; CreateOneBit(calcPos, 6);
                        calcPos.y += 32; CreateOneBit(calcPos, 27);
                        break;
                }
                break;
            #endregion
            #region O
            case 4:
                switch (tempRot)
                {
                    case 0:
                        // Square at x ±16 on rows 0 and +32. Every rotation of this block fills
                        // these same four cells; only the order and the codes change.
                        calcPos.x -= 16; CreateOneBit(calcPos, 12);
                        calcPos.x += 32; CreateOneBit(calcPos, 37);
                        calcPos.x -= 32; calcPos.y += 32; CreateOneBit(calcPos, 26);
                        calcPos.x += 32; CreateOneBit(calcPos, 51);
                        break;
                    case 1:
                        // The square listed from the top left down, then the right column.
                        calcPos.x -= 16; calcPos.y += 32; CreateOneBit(calcPos, 24);
                        calcPos.y -= 32; CreateOneBit(calcPos, 13);
                        calcPos.x += 32; calcPos.y += 32; CreateOneBit(calcPos, 50);
                        calcPos.y -= 32; CreateOneBit(calcPos, 39);
                        break;
                    case 2:
                        // The square listed from the top right leftward, then along the bottom.
                        calcPos.x += 16; calcPos.y += 32; CreateOneBit(calcPos, 48);
                        calcPos.x -= 32; CreateOneBit(calcPos, 25);
                        calcPos.x += 32; calcPos.y -= 32; CreateOneBit(calcPos, 38);
                        calcPos.x -= 32; CreateOneBit(calcPos, 15);
                        break; 
                    case 3:
                        // The square listed from the bottom right upward, then the left column.
                        calcPos.x += 16; CreateOneBit(calcPos, 36);
                        calcPos.y += 32; CreateOneBit(calcPos, 49);
                        calcPos.x -= 32; calcPos.y -= 32; CreateOneBit(calcPos, 14);
                        calcPos.y += 32; CreateOneBit(calcPos, 27);
                        break;
                }
                break;
            #endregion
            #region L
            case 5:
                switch (tempRot)
                {
                    case 0:
                        // Tiles at (-16, 64), (-16, 32) and (-16, 0) down one column, then (16, 0)
                        // beside the bottom.
                        calcPos.x -= 16; calcPos.y += 64; CreateOneBit(calcPos, 16);
                        calcPos.y -= 32; CreateOneBit(calcPos, 21);
                        calcPos.y -= 32; CreateOneBit(calcPos, 14);
                        calcPos.x += 32; CreateOneBit(calcPos, 35);
                        break;
                    case 1:
                        // Tiles at (32, 32), (0, 32) and (-32, 32) along the upper row, then (-32,
                        // 0) below the left end.
                        calcPos.x += 32; calcPos.y += 32; CreateOneBit(calcPos, 32);
                        calcPos.x -= 32; CreateOneBit(calcPos, 41);
                        calcPos.x -= 32; CreateOneBit(calcPos, 26);
                        calcPos.y -= 32; CreateOneBit(calcPos, 7);
                        break;
                    case 2:
                        // Tiles at (16, 0), (16, 32) and (16, 64) up one column, then (-16, 64)
                        // beside the top.
                        calcPos.x += 16; CreateOneBit(calcPos, 4);
                        calcPos.y += 32; CreateOneBit(calcPos, 21);
                        calcPos.y += 32; CreateOneBit(calcPos, 50);
                        calcPos.x -= 32; CreateOneBit(calcPos, 11);
                        break;
                    case 3:
                        // Tiles at (-32, 0), (0, 0) and (32, 0) along one row, then (32, 32) above
                        // the right end.
                        calcPos.x -= 32; CreateOneBit(calcPos, 8);
                        calcPos.x += 32; CreateOneBit(calcPos, 41);
                        calcPos.x += 32; CreateOneBit(calcPos, 38);
                        calcPos.y += 32; CreateOneBit(calcPos, 19);
                        break;
                }
                break;
            #endregion
            #region T
            case 6:
                switch (tempRot)
                {
                    case 0:
                        // Tiles at (-32, 0), (0, 0) and (32, 0) along one row, then (0, 32) above
                        // the middle.
                        calcPos.x -= 32; CreateOneBit(calcPos, 8);
                        calcPos.x += 32; CreateOneBit(calcPos, 45);
                        calcPos.x += 32; CreateOneBit(calcPos, 34);
                        calcPos.x -= 32; calcPos.y += 32; CreateOneBit(calcPos, 19);
                        break; 
                    case 1:
                        // Tiles at (-16, 64), (-16, 32) and (-16, 0) down one column, then (16,
                        // 32) beside the middle.
                        calcPos.x -= 16; calcPos.y += 64; CreateOneBit(calcPos, 16);
                        calcPos.y -= 32; CreateOneBit(calcPos, 29);
                        calcPos.y -= 32; CreateOneBit(calcPos, 6);
                        calcPos.x += 32; calcPos.y += 32; CreateOneBit(calcPos, 35);
                        break;
                    case 2:
                        // Tiles at (32, 32), (0, 32) and (-32, 32) along the upper row, then (0,
                        // 0) below the middle.
                        calcPos.x += 32; calcPos.y += 32; CreateOneBit(calcPos, 32);
                        calcPos.x -= 32; CreateOneBit(calcPos, 57);
                        calcPos.x -= 32; CreateOneBit(calcPos, 10);
                        calcPos.x += 32; calcPos.y -= 32; CreateOneBit(calcPos, 7);
                        break;
                    case 3:
                        // Tiles at (16, 0), (16, 32) and (16, 64) up one column, then (-16, 32)
                        // beside the middle.
                        calcPos.x += 16; CreateOneBit(calcPos, 4);
                        calcPos.y += 32; CreateOneBit(calcPos, 53);
                        calcPos.y += 32; CreateOneBit(calcPos, 18);
                        calcPos.x -= 32; calcPos.y -= 32; CreateOneBit(calcPos, 11);
                        break;
                }
                break;
            #endregion
        }
        // Waits one frame before touching the flags. The tiles and board entries already exist,
        // but anything polling Creating or CreateControls sees the change only on the following
        // frame.
        yield return null;
        // Cleared even when a tile set game over, and even when no tiles were placed.
        Creating = false;
        CreateControls = true;
    }
}

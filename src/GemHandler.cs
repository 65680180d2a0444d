/*
 * Drives one gem sprite in a grid game where pieces of four cells fall and rotate. Start maps the
 * spawn position to a grid cell and a slot 1 to 4 inside the incoming piece, and takes the colour
 * from TetrisObject.MyNextObject. Each frame, Update tints the sprite for pause and keeps it on
 * the moving piece while above row 17. Once the piece is placed, Update writes the colour into
 * TetrisBitsHandler.PlayField. Later it either deletes the gem or starts DropDown, depending on
 * flag bits in the cell's PlayField layers 1, 3 and 5. DropDown animates the fall and moves the
 * cell's data to the target row.
 */
using UnityEngine;
using System.Collections;

public class GemHandler : MonoBehaviour {
	
	/// <summary>
	/// Sprite whose transform is moved and whose frame and tint are set; the grid cell is still
	/// read from this object's own transform.position.
	/// </summary>
	public tk2dSprite myObject;
    /// <summary>
    /// Position snapshot; a z above zero is the gate for every grid action in Start and Update, so
    /// gems at z of zero or below only get their tint and sprite frame set.
    /// </summary>
    private Vector3 myObjectPos;
    /// <summary>
    /// Scratch vector: a grid-space position in Start and Update, then the gap to the piece
    /// position in AlignGem.
    /// </summary>
    private Vector3 tempPos;
    /// <summary>
    /// Column and row, found as (coordinate + 1) / 32 truncated to a byte; rows above 17 are the
    /// spawn area where the gem rides the piece.
    /// </summary>
    private byte myGridX;
    private byte myGridY;
    /// <summary>
    /// Sprite frame index; PlayField layer 1 stores it plus one, so zero can mean an empty cell.
    /// </summary>
    private byte myColor;
    /// <summary>
    /// 0 means settled, 1 to 4 is the slot within the falling piece that AlignGem uses, and 5 marks
    /// a DropDown in progress so Update does not start a second fall.
    /// </summary>
    private byte myTetrisPlace;
	
	/// <summary>
	/// Runs once: finds the spawn cell, matches it against the current block type to get the slot,
	/// then loads the colour for that slot.
	/// </summary>
	void Start () 
	{
        myObjectPos = transform.position;
		
		if(myObjectPos.z > 0)
		{
		    // In portrait mode the sprite itself is first shifted left by ShiftX, and the position
		    // is read again, so only the Y offset still needs the shift; landscape folds ShiftX
		    // into the offset instead.
		    if (Screen.width < Screen.height)
            {
                myObject.transform.Translate(-MainGame.ShiftX,0,0);
                myObjectPos = transform.position;
                tempPos = myObjectPos + new Vector3(176,261-MainGame.ShiftY,0);
                // Example: tempPos.x of 159 gives (159 + 1) / 32 = 5, so column 5; the +1 keeps a
                // value just under a multiple of 32 from falling into the lower cell.
                myGridX = (byte)((tempPos.x+1)/32);
            }
            else
            {
                tempPos = myObjectPos + new Vector3(176-MainGame.ShiftX,261-MainGame.ShiftY,0);
                myGridX = (byte)((tempPos.x+1)/32);
            }
		    myGridY = (byte)((tempPos.y+1)/32);
		    // Each block type lists the four spawn cells, rows 18 to 21, and the slot each one
		    // stands for; these cells match the rotation-0 offsets in AlignGem.
		    switch (TetrisObject.MyBlock)
		    {
		        // This type is a vertical line, so the row alone picks the slot.
		        case 0:
		            if (myGridY == 18) {myTetrisPlace = 1;}
				    if (myGridY == 19) {myTetrisPlace = 2;}
				    if (myGridY == 20) {myTetrisPlace = 3;}
				    if (myGridY == 21) {myTetrisPlace = 4;}
		            break;
		        case 1:
		            if (myGridX == 4 && myGridY == 18) {myTetrisPlace = 1;}
				    if (myGridX == 5 && myGridY == 18) {myTetrisPlace = 2;}
				    if (myGridX == 5 && myGridY == 19) {myTetrisPlace = 3;}
				    if (myGridX == 6 && myGridY == 19) {myTetrisPlace = 4;}
		            break;
		        case 2:
		            if (myGridX == 6 && myGridY == 18) {myTetrisPlace = 1;}
				    if (myGridX == 6 && myGridY == 19) {myTetrisPlace = 2;}
				    if (myGridX == 6 && myGridY == 20) {myTetrisPlace = 3;}
				    if (myGridX == 5 && myGridY == 18) {myTetrisPlace = 4;}
		            break;
		        case 3:
		            if (myGridX == 5 && myGridY == 18) {myTetrisPlace = 1;}
				    if (myGridX == 6 && myGridY == 18) {myTetrisPlace = 2;}
				    if (myGridX == 4 && myGridY == 19) {myTetrisPlace = 3;}
				    if (myGridX == 5 && myGridY == 19) {myTetrisPlace = 4;}
		            break;
		        case 4:
		            if (myGridX == 5 && myGridY == 18) {myTetrisPlace = 1;}
				    if (myGridX == 6 && myGridY == 18) {myTetrisPlace = 2;}
				    if (myGridX == 5 && myGridY == 19) {myTetrisPlace = 3;}
				    if (myGridX == 6 && myGridY == 19) {myTetrisPlace = 4;}
		            break;
		        case 5:
		            if (myGridX == 5 && myGridY == 20) {myTetrisPlace = 1;}
				    if (myGridX == 5 && myGridY == 19) {myTetrisPlace = 2;}
				    if (myGridX == 5 && myGridY == 18) {myTetrisPlace = 3;}
				    if (myGridX == 6 && myGridY == 18) {myTetrisPlace = 4;}
		            break;
		        case 6:
		            if (myGridX == 4 && myGridY == 18) {myTetrisPlace = 1;}
				    if (myGridX == 5 && myGridY == 18) {myTetrisPlace = 2;}
				    if (myGridX == 6 && myGridY == 18) {myTetrisPlace = 3;}
				    if (myGridX == 5 && myGridY == 19) {myTetrisPlace = 4;}
		            break;
		    }
		    // Slot numbers 1 to 4 index row 0 of MyNextObject; a cell that matches no entry leaves
		    // the slot at 0, and column 0 is read.
		    myColor = (byte)TetrisObject.MyNextObject[0,myTetrisPlace];
		    myObject.SetSprite(myColor);
		}
	}
    
    /// <summary>
    /// Sets the tint and sprite frame, then runs the first matching grid branch: spawn area,
    /// cleared cell, still falling with the piece, or settled.
    /// </summary>
    void Update () 
	{
        // Paused gems are drawn black at half alpha; otherwise full white, so the sprite colours
        // show unchanged.
        if (MainGame.MyGamePauze)
        {
            myObject.color = new Color32(0, 0, 0, 128);
        }
        else
        {
            myObject.color = new Color32(255, 255, 255, 255);
        }
        
        // States 50 to 53 show the real colour even in the spawn area; outside them, gems above
        // row 17 show frame 4 instead.
        if (MainGame.GameState >= 50 && MainGame.GameState < 54)
        {
            myObject.SetSprite(myColor);
        }
        else if (myGridY > 17)
        {
            myObject.SetSprite(4);
        }
        
        if (myObjectPos.z > 0)
        {            
            if (myGridY <= 17)
            {
                // Bit 6 set without bit 7 in layer 3 calls FlagLoose for this cell on every frame
                // this holds, including while a DropDown is running.
                if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,3],6) && !MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,3],7))
                {
                    MiscTools.FlagLoose(myGridX,myGridY,1);
                }
            }

            // While in the spawn rows the cell is recomputed from the position, then the sprite is
            // snapped to its slot around the piece.
            if (myGridY > 17)
            {
                myObjectPos = transform.position;
                tempPos = myObjectPos + new Vector3(176-MainGame.ShiftX,261-MainGame.ShiftY,0);
                myGridX = (byte)((tempPos.x+1)/32);
                myGridY = (byte)((tempPos.y+1)/32);
                AlignGem();
            }
            else if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,3],7))
            {
                // Layer 3 bit 7 means the cell is cleared: layers 1, 3 and 5 are zeroed before the
                // object is destroyed at once, so no later frame reads a stale cell.
                MiscTools.FlagLoose(myGridX,myGridY,1);
                TetrisBitsHandler.PlayField[myGridX,myGridY,1] = 0;
                TetrisBitsHandler.PlayField[myGridX,myGridY,3] = 0;
                TetrisBitsHandler.PlayField[myGridX,myGridY,5] = 0;
				DestroyImmediate(gameObject);
            }
            else if (myTetrisPlace > 0 && myTetrisPlace <= 4)
            {
                // Still part of the piece: the cell is recomputed because the piece may have moved
                // since the last frame.
                myObjectPos = transform.position;
                tempPos = myObjectPos + new Vector3(176-MainGame.ShiftX,261-MainGame.ShiftY,0);
                myGridX = (byte)((tempPos.x+1)/32);
                myGridY = (byte)((tempPos.y+1)/32);
                // Once inside the field with Creating set, the gem is placed: the colour goes into
                // layer 1 and the slot drops to 0, so later frames take the settled branch.
                if (myGridY <= 17 && TetrisBitsHandler.Creating)
                {
                    TetrisBitsHandler.PlayField[myGridX,myGridY,1] = (byte)(myColor + 1);
                    myTetrisPlace = 0;
                    // Nudges the sprite up one unit at a time until (y + 261 - ShiftY), cast to
                    // int, is a multiple of 32. Example: 100 needs 28 steps, ending at 128. The
                    // loop only ever moves up.
                    while(((int)(myObject.transform.position.y + 261 -MainGame.ShiftY) % 32) != 0)
                    {
                        myObject.transform.Translate(0,1,0);
                    }                        
                    // Returning skips nothing else this frame; it only ends the placement frame
                    // after the snap.
                    return;
                }
                else
                {
                    // Not yet placed, so the sprite follows the piece.
                    AlignGem();
                }
                
            }
            else
            {
                // Settled gem over an empty layer-1 cell writes its colour back, so the cell
                // counts as filled again.
                if (TetrisBitsHandler.PlayField[myGridX,myGridY,1] == 0)
                {
                    TetrisBitsHandler.PlayField[myGridX,myGridY,1] = (byte)(myColor + 1);
                }
                else if (myTetrisPlace != 5)
                {
                    // Start a normal fall only if bit 6 is set in layer 3, the row is above 0 so
                    // the row below exists, and layer 5 bit 6 is clear.
                    if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,3],6) && myGridY > 0 &&
                        !MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,5],6)                    
                        )
                    {
                        // Fall only if the cell below is empty, or its layer 3 is above zero,
                        // below 128 and not exactly 64, the value a finished normal fall leaves.
                        if (TetrisBitsHandler.PlayField[myGridX,myGridY-1,1] == 0 ||
                            (TetrisBitsHandler.PlayField[myGridX,myGridY-1,3] > 0 &&
                            TetrisBitsHandler.PlayField[myGridX,myGridY-1,3] != 64 &&
                            TetrisBitsHandler.PlayField[myGridX,myGridY-1,3] < 128))
                        {
                            // Layer 3 becomes 64 plus a target row. Over an empty cell, FindLower
                            // supplies the row. Over a cell already marked to fall (65 to 127),
                            // the value is that one plus one, one row above its target. Over a
                            // plain row value, it is that row plus one with the 64 flag added.
                            if (TetrisBitsHandler.PlayField[myGridX,myGridY-1,1] == 0)
                            {
                                TetrisBitsHandler.PlayField[myGridX,myGridY,3] = (byte)(MiscTools.FindLower(myGridX,myGridY,1) + 64);
                            }
                            else if (TetrisBitsHandler.PlayField[myGridX,myGridY-1,3] > 64 &&
                                     TetrisBitsHandler.PlayField[myGridX,myGridY-1,3] < 128)
                            {
                                // Example: a cell below holding 70 (target row 6) gives 71 here,
                                // target row 7.
                                TetrisBitsHandler.PlayField[myGridX,myGridY,3] = (byte)(TetrisBitsHandler.PlayField[myGridX,myGridY-1,3] + 1);
                            }
                            else
                            {
                                // Example: a cell below holding 5 gives 5 + 1 + 64 = 70, target
                                // row 6.
                                TetrisBitsHandler.PlayField[myGridX,myGridY,3] = (byte)(TetrisBitsHandler.PlayField[myGridX,myGridY-1,3] + 1 + 64);
                            }
                            // The destination is lowered by (current row - target row) * 32 units.
                            // Example: row 10 with layer 3 of 71 moves down (10 - 7) * 32 = 96.
                            StartCoroutine(DropDown(transform.position - new Vector3(0,(myGridY
                            - (TetrisBitsHandler.PlayField[myGridX,myGridY,3]-64))*32,0),false));
                        }
                    }
                    else if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,5],6) && 
                             !MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,5],7)
                            )
                    {
                        // A block fall uses layer 3 as a plain row number, with no 64 to remove.
                        StartCoroutine(DropDown(transform.position - new Vector3(0,(myGridY
                            - TetrisBitsHandler.PlayField[myGridX,myGridY,3])*32,0),true));
                    }
                }
            }
        }
    }
	
	/// <summary>
	/// Coroutine that animates the gem to newPos and then moves the cell's PlayField data from row
	/// myGridY to the target row tempy. It reserves the target first so other gems see it as taken.
	/// </summary>
	IEnumerator DropDown(Vector3 newPos, bool BlockFall)
    {
        byte tempy;
        // Normal falls store the target as 64 plus row, so the flag is removed; block falls store
        // the row directly.
        if (!BlockFall)
        {
            if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,3],6))
            {
                tempy = (byte)(TetrisBitsHandler.PlayField[myGridX,myGridY,3] - 64);
            }
            else
            {
                tempy = TetrisBitsHandler.PlayField[myGridX,myGridY,3];
            }
        }
        else
        {
            tempy = TetrisBitsHandler.PlayField[myGridX,myGridY,3];
        }
        // Layers 1 and 5 of the source are saved now, because the source cell is cleared after the
        // animation.
        byte tempGrid1 = TetrisBitsHandler.PlayField[myGridX,myGridY,1];
        byte tempGrid5 = TetrisBitsHandler.PlayField[myGridX,myGridY,5];
        // Adding 128 to the target's layer 1 marks it reserved for the length of the fall; the
        // check keeps bit 7 from being added twice.
        if (!MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,tempy,1],7))
        {
            TetrisBitsHandler.PlayField[myGridX,tempy,1] = (byte)(TetrisBitsHandler.PlayField[myGridX,tempy,1] + 128);
        }
        // Slot 5 blocks the settled branch of Update from starting another fall while this one
        // runs.
        myTetrisPlace = 5;
        while (Vector3.Distance(transform.position,newPos) > 0.05f)
        {
            // Each frame covers a fixed share of the remaining gap, 32 * fixedDeltaTime. With a
            // 0.02 step that is 64%, so the motion slows as it nears newPos and ends once within
            // 0.05 units.
            transform.position = Vector3.Lerp(transform.position,newPos,32*Time.fixedDeltaTime);
            yield return null;
        }
        myTetrisPlace = 0;
        // The saved colour replaces the reservation, and any bit 7 it carries is then removed, so
        // the target ends with a plain colour value.
        TetrisBitsHandler.PlayField[myGridX,tempy,1] = tempGrid1;
        if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,tempy,1],7))
        {
            TetrisBitsHandler.PlayField[myGridX,tempy,1] = (byte)(TetrisBitsHandler.PlayField[myGridX,tempy,1] - 128);
        }
        TetrisBitsHandler.PlayField[myGridX,tempy,5] = tempGrid5;
        // The source cell is emptied and its layer 5 gets bit 7, unless that bit is already set.
        TetrisBitsHandler.PlayField[myGridX,myGridY,1] = 0;
        TetrisBitsHandler.PlayField[myGridX,myGridY,3] = 0;
        if (!MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,5],7))
        {
            TetrisBitsHandler.PlayField[myGridX,myGridY,5] = (byte)(TetrisBitsHandler.PlayField[myGridX,myGridY,5] + 128);
        }
        // myGridY follows the data only after the animation, so during the fall Update still reads
        // the source cell.
        myGridY = tempy;
        if (!BlockFall)
        {
            // A normal fall leaves plain 64 at the new cell: the flag with no target. This is the
            // value that the fall test in Update excludes for the cell below.
            TetrisBitsHandler.PlayField[myGridX,myGridY,3] = 64;
        }
        else
        {
            // A block fall leaves layer 3 at zero and sets bit 7 in the new cell's layer 5.
            TetrisBitsHandler.PlayField[myGridX,myGridY,3] = 0;
            if (!MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,5],7))
            {
                TetrisBitsHandler.PlayField[myGridX,myGridY,5] = (byte)(TetrisBitsHandler.PlayField[myGridX,myGridY,5] + 128);
            }
        }
    }
	
	/// <summary>
	/// Snaps the sprite to its slot around the current piece. It translates by the gap from this
	/// object to TetrisObject.MyBlockPos plus a per-slot offset chosen by block type and rotation.
	/// A slot outside 1 to 4, or a rotation outside 0 to 3, moves nothing.
	/// </summary>
	void AlignGem()
    {
        // Z is zeroed so the snap never changes the sprite's depth, which the z above zero test
        // depends on.
        tempPos = TetrisObject.MyBlockPos - transform.position;
        tempPos.z = 0;
        
        switch (TetrisObject.MyBlock)
        {
            case 0:
				//I	/0
                switch (TetrisObject.MyBlockRotate)
                {
					// Every table follows the same rule: each rotation step maps an offset (x, y)
					// to (y, -x). Example: the line's slot 1 goes from (0, -48) to (-48, 0), then
					// (0, 48), then (48, 0). Rotation 2 is always rotation 0 negated.
					case 0:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(0,-48,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(0,-16,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(0,16,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(0,48,0));}
					    break;
					// Horizontal line: the slots sit 1.5 and 0.5 cells either side of the piece
					// position, at 48 and 16 units.
					case 1:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(-48,0,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(-16,0,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(16,0,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(48,0,0));}
					    break;
					case 2:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(0,48,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(0,16,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(0,-16,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(0,-48,0));}
					    break;
					case 3:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(48,0,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(16,0,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(-16,0,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(-48,0,0));}
					    break;
				}
			    break;
		    // Slot offsets are in half-cell steps of 16 with 32 for a whole cell. Rotation 0 puts
		    // the slots in cells (4,18), (5,18), (5,19) and (6,19), as Start lists them.
		    case 1:
                switch (TetrisObject.MyBlockRotate)
                {
					case 0:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(-32,-16,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(0,-16,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(0,16,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(32,16,0));}
					    break;
					case 1:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(-16,32,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(-16,0,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(16,0,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(16,-32,0));}
					    break;
					case 2:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(32,16,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(0,16,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(0,-16,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(-32,-16,0));}
					    break;
					case 3:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(16,-32,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(16,0,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(-16,0,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(-16,32,0));}
					    break;
				}
			    break;
		    // Offsets match Start's spawn cells (6,18), (6,19), (6,20) and (5,18) at rotation 0.
		    case 2:
                switch (TetrisObject.MyBlockRotate)
                {
					case 0:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(16,-32,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(16,0,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(16,32,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(-16,-32,0));}
					    break;
					case 1:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(-32,-16,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(0,-16,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(32,-16,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(-32,16,0));}
					    break;
					case 2:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(-16,32,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(-16,0,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(-16,-32,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(16,32,0));}
					    break;
					case 3:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(32,16,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(0,16,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(-32,16,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(32,-16,0));}
					    break;
				}
			    break;
		    // Offsets match Start's spawn cells (5,18), (6,18), (4,19) and (5,19) at rotation 0.
		    case 3:
                switch (TetrisObject.MyBlockRotate)
                {
					case 0:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(0,-16,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(32,-16,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(-32,16,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(0,16,0));}
					    break;
					case 1:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(-16,0,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(-16,-32,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(16,32,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(16,0,0));}
					    break;
					case 2:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(0,16,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(-32,16,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(32,-16,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(0,-16,0));}
					    break;
					case 3:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(16,0,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(16,32,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(-16,-32,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(-16,0,0));}
					    break;
				}
			    break;
		    case 4:
				//O	/4
                switch (TetrisObject.MyBlockRotate)
                {
					// The square's slots sit at the four diagonal half-cell points, so rotating
					// only changes which slot takes which corner.
					case 0:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(-16,-16,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(16,-16,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(-16,16,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(16,16,0));}
					    break;
					case 1:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(-16,16,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(-16,-16,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(16,16,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(16,-16,0));}
					    break;
					case 2:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(16,16,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(-16,16,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(16,-16,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(-16,-16,0));}
					    break;
					case 3:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(16,-16,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(16,16,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(-16,-16,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(-16,16,0));}
					    break;
				}
			    break;
		    case 5:
				//L	/5
                switch (TetrisObject.MyBlockRotate)
                {
					// Offsets match Start's spawn cells (5,20), (5,19), (5,18) and (6,18) at
					// rotation 0.
					case 0:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(-16,32,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(-16,0,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(-16,-32,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(16,-32,0));}
					    break;
					case 1:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(32,16,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(0,16,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(-32,16,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(-32,-16,0));}
					    break;
					case 2:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(16,-32,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(16,0,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(16,32,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(-16,32,0));}
					    break;
					case 3:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(-32,-16,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(0,-16,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(32,-16,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(32,16,0));}
					    break;
				}
			    break;
		    case 6:
				//T	/6
                switch (TetrisObject.MyBlockRotate)
                {
					// Rotation 0 gives three slots in a row below the piece position and slot 4
					// centred above them, matching cells (4,18), (5,18), (6,18) and (5,19).
					case 0:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(-32,-16,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(0,-16,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(32,-16,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(0,16,0));}
					    break;
					case 1:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(-16,32,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(-16,0,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(-16,-32,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(16,0,0));}
					    break;
					case 2:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(32,16,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(0,16,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(-32,16,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(0,-16,0));}
					    break;
					case 3:
				        if (myTetrisPlace == 1) {myObject.transform.Translate(tempPos + new Vector3(16,-32,0));}
				        if (myTetrisPlace == 2) {myObject.transform.Translate(tempPos + new Vector3(16,0,0));}
				        if (myTetrisPlace == 3) {myObject.transform.Translate(tempPos + new Vector3(16,32,0));}
				        if (myTetrisPlace == 4) {myObject.transform.Translate(tempPos + new Vector3(-16,0,0));}
					    break;
				}
			    break;
	    }
    }
}

/*
 * Drives one block sprite on a 32-unit grid and keeps it in step with the shared
 * TetrisBitsHandler.PlayField array, whose third index holds several layers of data per cell.
 * Start maps the sprite's position to a cell, splits that cell's layer-2 flags into a sprite
 * variant and layer-4 flags, and picks the sprite. Each Update then reads the cell. Bit 6 of layer
 * 2 turns the block into sprite 28, and a short countdown may then set bit 7, which deletes the
 * block. Otherwise the block may start the DropDown coroutine, which animates it down and moves
 * its cell data to the target row.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TetrisBits : MonoBehaviour {

	public tk2dSprite myObject;

	/// <summary>
	/// Spawn position taken in Start; a z of zero or less turns off all grid logic in Start and
	/// Update.
	/// </summary>
	private Vector3 myObjectPos;
	private Vector3 tempPos;

	private byte myGridX;
	private byte myGridY;
	private byte myColor;
	/// <summary>
	/// True while DropDown is animating, so Update starts no second drop.
	/// </summary>
	private bool BitFalling;

	/// <summary>
	/// Frames left before a settled sprite-28 block marks itself for removal; 0 means it is not
	/// counting.
	/// </summary>
	private byte clearCountdown;

	// Use this for initialization
	void Start ()  {
		sbyte SpecialCode = 0;
		myObjectPos = transform.position;
		if (myObjectPos.z > 0) {
			tempPos = myObjectPos + new Vector3(176 - MainGame.ShiftX, 261 - MainGame.ShiftY , 0);
			// Example: a tempPos.x of 95 gives 96 / 32 = column 3; the +1 puts a value just under
			// a multiple of 32 into the next cell.
			myGridX = (byte)((tempPos.x+1) / 32);
			myGridY = (byte)((tempPos.y+1) / 32);

			// Rows above 17 are skipped here and in Update.
			if (myGridY <= 17) {
				// Bits 0 and 1 of layer 2 form SpecialCode 0–3 and are cleared, and bits 2–5 move
				// into layer 4. Example: a layer 2 of 23 gives SpecialCode 3, leaves layer 2 at 0
				// and adds 20 to layer 4.
				if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,2],0)) {
					SpecialCode += 1;
					TetrisBitsHandler.PlayField[myGridX,myGridY,2] -= 1;
				}
				if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,2],1)) {
					SpecialCode += 2;
					TetrisBitsHandler.PlayField[myGridX,myGridY,2] -= 2;
				}
				if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,2],2)) {
					TetrisBitsHandler.PlayField[myGridX,myGridY,2] -= 4;
					TetrisBitsHandler.PlayField[myGridX,myGridY,4] += 4;
				}
				if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,2],3)) {
					TetrisBitsHandler.PlayField[myGridX,myGridY,2] -= 8;
					TetrisBitsHandler.PlayField[myGridX,myGridY,4] += 8;
				}
				if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,2],4)) {
					TetrisBitsHandler.PlayField[myGridX,myGridY,2] -= 16;
					TetrisBitsHandler.PlayField[myGridX,myGridY,4] += 16;
				}
				if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,2],5)) {
					TetrisBitsHandler.PlayField[myGridX,myGridY,2] -= 32;
					TetrisBitsHandler.PlayField[myGridX,myGridY,4] += 32;
				}

				// Layers 3 and 5 keep a copy of the split values.
				TetrisBitsHandler.PlayField[myGridX,myGridY,3] = TetrisBitsHandler.PlayField[myGridX,myGridY,2];
				TetrisBitsHandler.PlayField[myGridX,myGridY,5] = TetrisBitsHandler.PlayField[myGridX,myGridY,4];


				myObject = GetComponent<tk2dSprite>();
				// Each SpecialCode step moves seven sprite ids, so UseBlock 2 with SpecialCode 1
				// gives sprite 9.
				myObject.SetSprite(TetrisBitsHandler.UseBlock + (SpecialCode*7));
				myObject.transform.Rotate(0,0,TetrisBitsHandler.PrevRotate * -90);
				myColor = (byte)(TetrisBitsHandler.UseBlock + (SpecialCode*7));
			}
		}
	}



	void Update () {

		if (!MainGame.MyGamePauze && !MainGame.MyGameOver	) {
			myObject.color = new Color32(255, 255, 255, 255);	
		}
		if (myObjectPos.z > 0 && !MainGame.MyGamePauze && myGridY <= 17) {
			// Bit 6 without bit 7 turns the block into sprite 28 and writes 28 to layer 0.
			if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,2],6) && !MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,2],7)) {
				MiscTools.FlagLoose(myGridX, myGridY, 0);
				myObject.SetSprite(28);
				TetrisBitsHandler.PlayField[myGridX,myGridY,0] = 28;
				myColor = 28;
			}
			// The countdown runs only while layer 0 is 28, layers 1 and 3 are 0 and layer 2 is
			// exactly 64. It starts at 10 and falls by one per frame, and at 1 it sets bit 7 of
			// layer 2, 11 frames after the first match. If the match fails, the count is kept.
			if (TetrisBitsHandler.PlayField[myGridX,myGridY,0] == 28 && TetrisBitsHandler.PlayField[myGridX,myGridY,1] == 0 && TetrisBitsHandler.PlayField[myGridX,myGridY,2] == 64 && TetrisBitsHandler.PlayField[myGridX,myGridY,3] == 0 && clearCountdown == 0) {
				clearCountdown = 10;
			} else if (TetrisBitsHandler.PlayField[myGridX,myGridY,0] == 28 && TetrisBitsHandler.PlayField[myGridX,myGridY,1] == 0 && TetrisBitsHandler.PlayField[myGridX,myGridY,2] == 64 && TetrisBitsHandler.PlayField[myGridX,myGridY,3] == 0 && clearCountdown > 1) {
				clearCountdown -= 1;
			} else if (TetrisBitsHandler.PlayField[myGridX,myGridY,0] == 28 && TetrisBitsHandler.PlayField[myGridX,myGridY,1] == 0 && TetrisBitsHandler.PlayField[myGridX,myGridY,2] == 64 && TetrisBitsHandler.PlayField[myGridX,myGridY,3] == 0 && clearCountdown == 1) {
				clearCountdown = 0;
				if (!MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,2],7)) {
					TetrisBitsHandler.PlayField[myGridX,myGridY,2] += 128;

				}
			}


			// Bit 7 clears this cell's layers 0, 2 and 4 and removes the object at once.
			if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,2],7)) {

				MiscTools.FlagLoose(myGridX, myGridY, 0);

				TetrisBitsHandler.PlayField[myGridX,myGridY,0] = 0;
				TetrisBitsHandler.PlayField[myGridX,myGridY,2] = 0;
				TetrisBitsHandler.PlayField[myGridX,myGridY,4] = 0;
				DestroyImmediate(gameObject);
			} else if (TetrisBitsHandler.PlayField[myGridX,myGridY,0] == 0) {
				TetrisBitsHandler.PlayField[myGridX,myGridY,0] = myColor;
				myObject.SetSprite(myColor);
			} else if (!BitFalling){
				// A block with bit 6 of layer 2 set falls when the cell below is empty or holds a
				// pending drop. Layer 2 then stores 64 plus the target row: FindLower's row if the
				// cell below is empty, else one above the lower block's target. Example: at row 5,
				// with FindLower giving 2, layer 2 becomes 66 and the block moves down (5-2)*32 =
				// 96 units.
				if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,2],6) && myGridY > 0 && !MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,4],6)) {
					if (TetrisBitsHandler.PlayField[myGridX,myGridY -1,0] == 0 || (TetrisBitsHandler.PlayField[myGridX,myGridY -1,2] > 0 && TetrisBitsHandler.PlayField[myGridX,myGridY -1,2] != 64 && TetrisBitsHandler.PlayField[myGridX,myGridY -1,2] < 128)) { //128 for next loop
						if (TetrisBitsHandler.PlayField[myGridX,myGridY -1,0] == 0) {
							TetrisBitsHandler.PlayField[myGridX,myGridY,2] = (byte)(MiscTools.FindLower(myGridX, myGridY, 0) + 64);
						} else if (TetrisBitsHandler.PlayField[myGridX,myGridY -1,2] > 64  && TetrisBitsHandler.PlayField[myGridX,myGridY -1,2] < 128){
							TetrisBitsHandler.PlayField[myGridX,myGridY,2] = (byte)(TetrisBitsHandler.PlayField[myGridX,myGridY -1,2] + 1);
						} else {
							TetrisBitsHandler.PlayField[myGridX,myGridY,2] = (byte)(TetrisBitsHandler.PlayField[myGridX,myGridY -1,2] + 1 + 64);
						}
						//Physupdate
						StartCoroutine(DropDown (transform.position - new Vector3(0, (myGridY - (TetrisBitsHandler.PlayField[myGridX,myGridY,2]-64)) * 32  , 0), false));
					}
				} else if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,4],6) && !MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,4],7)) {
					// With bit 6 set and bit 7 clear in layer 4, layer 2 is read directly as the
					// target row.
					StartCoroutine(DropDown (transform.position - new Vector3(0, (myGridY - TetrisBitsHandler.PlayField[myGridX,myGridY,2]) * 32  , 0), true));
				}
			}
		}
	}

	/// <summary>
	/// Derives a colour from the sprite id: id 9 gives 9 - (9/7)*7 = 2, plus 1 = 3. The integer
	/// division runs before Mathf.Round, so rounding changes nothing. The result goes to myColor
	/// and layer 0 unless the sprite is 28 or myColor is 0; a sprite of 28 sets both to 28 instead.
	/// </summary>
	void CheckBitCode () {
		byte MySprID;
		MySprID = (byte)myObject.spriteId;
		MySprID = (byte)(MySprID - Mathf.Round (MySprID / 7) * 7);
		MySprID += 1;
		if (MySprID != myColor && myObject.spriteId != 28 && myColor != 0) {
			myColor = MySprID;
			TetrisBitsHandler.PlayField[myGridX,myGridY,0] = MySprID;
		} else if (myColor != 28 && myObject.spriteId == 28) {
			myColor = 28;
			TetrisBitsHandler.PlayField[myGridX,myGridY,0] = 28;
		}
	}
		
	/// <summary>
	/// tempy is the target row: layer 2 without its bit-6 marker for a bit drop, or layer 2 as it
	/// stands for a block drop. A bit drop also shows sprite 28.
	/// </summary>
	IEnumerator DropDown(Vector3 newPos, bool BlockFall) {
		//PhysBlock
		byte tempy;
		clearCountdown = 0;
		if (BlockFall == false) {
			if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,2],6)) {
				tempy = (byte)(TetrisBitsHandler.PlayField[myGridX,myGridY,2] - 64);
			} else {
				tempy = TetrisBitsHandler.PlayField[myGridX,myGridY,2];
			}
			myObject.SetSprite(28);
		} else {
			tempy = TetrisBitsHandler.PlayField[myGridX,myGridY,2];
		}


		//Blockfall
		byte tempGrid0 = TetrisBitsHandler.PlayField[myGridX,myGridY,0];
		byte tempGrid4 = TetrisBitsHandler.PlayField[myGridX,myGridY,4];
		
		// Bit 7 of the target's layer 0 stays set while the block moves.
		if (!MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,tempy,0],7))  {
			TetrisBitsHandler.PlayField[myGridX,tempy,0] += 128;
		}
		
		
		// Set before the first yield; StartCoroutine runs up to that point at once, so Update sees
		// it in the same frame.
		BitFalling = true;
		while(Vector3.Distance(transform.position, newPos) > 0.05f) {
			// Each frame covers a fixed share of the gap. With a fixedDeltaTime of 0.02 the factor
			// is 0.64, so 96 units shrink to about 35, then 12, until within 0.05.
			transform.position = Vector3.Lerp(transform.position, newPos, 32f * Time.fixedDeltaTime);
			yield return null;
		}
		
		
		BitFalling = false;
		
		// The saved layer 0 and 4 values move to the target with bit 7 cleared. The source cell
		// loses layers 0 and 2 and gets bit 7 in layer 4.
		TetrisBitsHandler.PlayField[myGridX,tempy,0] = tempGrid0;
		if (MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,tempy,0],7))  {
			TetrisBitsHandler.PlayField[myGridX,tempy,0] -= 128;
		}
		TetrisBitsHandler.PlayField[myGridX,tempy,4] = tempGrid4;
		TetrisBitsHandler.PlayField[myGridX,myGridY,0] = 0;
		TetrisBitsHandler.PlayField[myGridX,myGridY,2] = 0;
		
		if (!MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,4],7))  {
			TetrisBitsHandler.PlayField[myGridX,myGridY,4] += 128;
		}

		myGridY = tempy;


		// A bit drop lands with layer 2 at 64, which with sprite 28 can start the countdown in
		// Update. A block drop lands with layer 2 at 0 and bit 7 set in layer 4.
		if (BlockFall == false) {
			TetrisBitsHandler.PlayField[myGridX,myGridY,2] = 64;
		} else {
			TetrisBitsHandler.PlayField[myGridX,myGridY,2] = 0;
			if (!MiscTools.CheckBit(TetrisBitsHandler.PlayField[myGridX,myGridY,4],7))  {
				TetrisBitsHandler.PlayField[myGridX,myGridY,4] += 128;
			}
		}
	}


}

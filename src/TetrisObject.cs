/*
 * Drives the falling piece: its sprite, spawn, sideways moves, rotations and drop, with its state
 * held in static members that other code reads and writes. Start records the spawn position and
 * takes the first piece from the five-row MyNextObject queue. Each in-progress Update lowers the
 * piece, then applies one pending rotation and one pending move. When the piece lands, it is
 * snapped to the 32-unit grid and a lock countdown in MyDelay runs. At 1 the piece goes to
 * TetrisBitsHandler.CreateBits and the next one spawns, or the game ends if it locked too high.
 */
using UnityEngine;

public class TetrisObject : MonoBehaviour {
	/// <summary>
	/// Start assigns this, so static members such as MyBlockPos act on whichever TetrisObject
	/// started last.
	/// </summary>
	public static tk2dSprite myObject;
	/// <summary>
	/// Queue of five upcoming pieces, one per row. Column 0 is the type 1 to 7, with 0 marking an
	/// empty or already taken slot. Columns 1 to 4 each hold 0 to 2, or 3 when the bonus roll hits.
	/// </summary>
	private static sbyte[,] myNextObject = new sbyte[5,5];
	public static sbyte[,] MyNextObject {
		get {
			return myNextObject;
		}
		set {
			myNextObject = value;
		}
	}
	/// <summary>
	/// Pending move (-1 or 1) and rotation (1 or -1) requests; Update applies each one once and
	/// then clears it.
	/// </summary>
	public static sbyte MyMoveObject { get; set; }
	public static sbyte MyRotateObject { get; set; }
	/// <summary>
	/// Counted down by one in each in-progress frame, and set to 5 when a piece locks.
	/// </summary>
	public static sbyte MyGemDelay { get; set; }
	private int myBlockPrev, myBlockRotatePrev;
	/// <summary>
	/// Lock countdown: 0 while falling, set to 15 on landing, decremented while above 1; the piece
	/// locks when it reads 1.
	/// </summary>
	public static sbyte MyDelay { get; set; }
	private Vector3 myObjectStartPos;
	public static Vector3 MyBlockPos {
		get {
			return myObject.transform.position;
		}
	}
	/// <summary>
	/// Type index 0 to 6 (queue type minus one), also used as the sprite id.
	/// </summary>
	public static byte MyBlock { get; set; }
	/// <summary>
	/// Quarter turns from 0 to 3; each step up turns the sprite by -90 degrees.
	/// </summary>
	public static byte MyBlockRotate { get; set; }
	/// <summary>
	/// Drop speed multiplier, reset to 1 on each spawn.
	/// </summary>
	public static byte MyBlockDrop { get; set; }
	public static float MyDropSpeed { get; set; }
	private Bounds tempBounds;
	private Transform newPosition;
	public tk2dSprite myGem;
	public TetrisBitsHandler myTetrisBitsHandler;
	private static Vector3 zeroPosition;

	void Start () {
		myObject = GetComponent<tk2dSprite>();
		myObject.SetSprite(MyBlock);
		// Must be read before AlignNewObject runs, because that method resets the sprite to this
		// point before offsetting each new piece.
		myObjectStartPos = myObject.transform.position;
		MyDelay = 0;
		MyDropSpeed = 30f*32f;
		// On the first call the queue is all zero, so CreateNewObject fills every row before
		// taking a piece.
		CreateNewObject();
		AlignNewObject();
	}

	void Update () {
		if (MainGame.MyGamePauze || MainGame.MyGameOver) {
			// The sprite is half-transparent black while paused or after game over.
			myObject.color = new Color32(0,0,0,128);
		} else {
			myObject.color = new Color32(255,255,255,255);
		}

		// In states 50 to 53 the piece's own sprite shows; in any other state sprite 7 shows.
		if (MainGame.GameState >= 50 && MainGame.GameState < 54) {
			myObject.SetSprite(MyBlock);
		} else {
			myObject.SetSprite(7);
		}
		if (MainGame.GameState == GameStates.GameInProgress) {
			if (MyGemDelay > 0) {
				MyGemDelay--;
			}
			// Lowering runs before the queued rotation and move, so each frame's input acts on the
			// position after the drop.
			LowerObject();
			if (MyRotateObject != 0) {
				RotateObject(MyRotateObject);
				MyRotateObject = 0;
			}
			if (MyMoveObject != 0) {
				MoveObject(MyMoveObject);
				MyMoveObject = 0;
			}
		}
	}

	public static void CreateNewObject() {
		// Loops until row 0 holds a piece. After a normal take only row 0 is empty, so one shift
		// adds one new row; on an all-zero queue it loops five times.
		while (MyNextObject[0,0] == 0) {
			for (int i=0; i<4; i++) {
				MyNextObject[i,0] = MyNextObject[i+1,0];
				MyNextObject[i,1] = MyNextObject[i+1,1];
				MyNextObject[i,2] = MyNextObject[i+1,2];
				MyNextObject[i,3] = MyNextObject[i+1,3];
				MyNextObject[i,4] = MyNextObject[i+1,4];
			}
			// Random.Range with whole-number bounds leaves out the upper one, so the type is 1 to 7.
			MyNextObject[4,0] =  (sbyte) (Random.Range(0,7)+1);
			// The float draws are truncated when cast, giving 0, 1 or 2 in practice.
			MyNextObject[4,1] = (sbyte) (Random.Range(0f,3f));
			MyNextObject[4,2] = (sbyte) (Random.Range(0f,3f));
			MyNextObject[4,3] = (sbyte) (Random.Range(0f,3f));
			MyNextObject[4,4] = (sbyte) (Random.Range(0f,3f));
			// A truncated roll at or below level plus 7, or a second roll at or below 20 from
			// level 15 on, puts a 3 in a random column 1 to 4. At level 3 the first roll passes on
			// 0 to 10, about 11 in 100. The inner try can add one more 3, possibly in the same
			// column.
			if ((sbyte)Random.Range(0f,100f) <= (sbyte)(DisplayScore.MyLevel+7)
			    || (sbyte)Random.Range(0f,100f) <= 20 && DisplayScore.MyLevel >= 15) {
				MyNextObject[4,Random.Range(1,5)] = 3;
				if ((sbyte)Random.Range(0f,100f) <= (sbyte)(DisplayScore.MyLevel+7)
				    || (sbyte)Random.Range(0f,100f) <= 20 && DisplayScore.MyLevel >= 15) MyNextObject[4,Random.Range(1,5)] = 3;
			}
			// Re-rolls one random column until the four values are not all equal; a re-roll gives
			// 0 to 2, so four 3s are broken up too.
			while (MyNextObject[4,1] == MyNextObject[4,2] && MyNextObject[4,1] == MyNextObject[4,3] && MyNextObject[4,1] == MyNextObject[4,4]) {
				MyNextObject[4,Random.Range(1,5)] = (sbyte) (Random.Range(0f,3f));
			}
		}
		// Type 1 to 7 becomes index 0 to 6. Clearing column 0 marks the slot as taken, so the next
		// call shifts; columns 1 to 4 of row 0 keep the taken piece's values.
		MyBlock = (byte)(MyNextObject[0,0]-1);
		MyNextObject[0,0]=0;
	}
	public void AlignNewObject() {
		float scoreWidthShift = 0;

		myObject.transform.position = myObjectStartPos;
		// Only a ShiftX of exactly 320 moves the piece and its gems 320 further along negative x.
		if (MainGame.ShiftX == 320f) {
			scoreWidthShift = 320;
		} else {
			scoreWidthShift = 0;
		}

		// At -90 degrees per step, state 1 sits at -90, state 2 at 180 and state 3 at +90, so
		// these turns return the sprite to its base orientation.
		if (MyBlockRotate != 0) {
			switch (MyBlockRotate) {
			case 1 :
				myObject.transform.Rotate(0,0,90, Space.Self);
				break;
			case 2 :
				myObject.transform.Rotate(0,0,180, Space.Self);
				break;
			case 3 :
				myObject.transform.Rotate(0,0,-90, Space.Self);
				break;
			}
			MyBlockRotate = 0;
		}

		// Each type shifts the sprite by whole or half-cell amounts and spawns four gems 32 units
		// apart at z+12. Type 0, for example, places a column of gems at y -48, -16, 16 and 48
		// around the sprite.
		switch (MyBlock) {
		case 0 :
			myObject.transform.Translate(-16f-scoreWidthShift,16f,0);
			Instantiate(myGem,myObject.transform.position + new Vector3(0f,-48f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(0f,-16f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(0f,16f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(0f,48f,12f), myGem.transform.rotation);
			break;
		case 1 :
			myObject.transform.Translate(-16f-scoreWidthShift,-16f,0);
			Instantiate(myGem,myObject.transform.position + new Vector3(-32f,-16f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(0f,-16f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(0f,16f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(32f,16f,12f), myGem.transform.rotation);
			break;
		case 2 :
			myObject.transform.Translate(0f-scoreWidthShift,0f,0);
			Instantiate(myGem,myObject.transform.position + new Vector3(16f,-32f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(16f,0f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(16f,32f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(-16f,-32f,12f), myGem.transform.rotation);
			break;
		case 3 :
			myObject.transform.Translate(-16f-scoreWidthShift,-16f,0);
			Instantiate(myGem,myObject.transform.position + new Vector3(0f,-16f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(32f,-16f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(-32f,16f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(0f,16f,12f), myGem.transform.rotation);
			break;
		case 4 :
			myObject.transform.Translate(0f-scoreWidthShift,-16f,0);
			Instantiate(myGem,myObject.transform.position + new Vector3(-16f,-16f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(-16f,16f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(16f,-16f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(16f,16f,12f), myGem.transform.rotation);
			break;
		case 5 :
			myObject.transform.Translate(0f-scoreWidthShift,0f,0);
			Instantiate(myGem,myObject.transform.position + new Vector3(-16f,32f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(-16f,0f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(-16f,-32f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(16f,-32f,12f), myGem.transform.rotation);
			break;
		case 6 :
			myObject.transform.Translate(-16f-scoreWidthShift,-16f,0);
			Instantiate(myGem,myObject.transform.position + new Vector3(-32f,-16f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(0f,-16f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(32f,-16f,12f), myGem.transform.rotation);
			Instantiate(myGem,myObject.transform.position + new Vector3(0f,16f,12f), myGem.transform.rotation);
			break;
		}
		// This z step comes after the gems were placed, so it does not move them.
		myObject.transform.Translate(0f,0f,2f);
		MyBlockDrop = 1;
		myObject.SetSprite(MyBlock);
	}

	public void MoveObject (sbyte MyBlockMove) {
		// Ignored while TetrisBitsHandler.Creating is set, which LowerObject sets when a piece
		// locks.
		if (!TetrisBitsHandler.Creating) {
			// Turns 0 and 2 use half the bounds' x size as the horizontal half-extent; quarter
			// turns use the y size. A move that would take that edge to or past ±192 + ShiftX is
			// dropped. For example, a piece 128 wide at -128 + ShiftX has its left edge at -192,
			// so it cannot go left.
			Vector3 tempMyBounds = myObject.GetBounds().size;
			if (MyBlockRotate == 0 || MyBlockRotate == 2) {
				switch (MyBlockMove) {
				case -1 :
					if (myObject.transform.position.x-tempMyBounds.x/2 <= -192f+MainGame.ShiftX) MyBlockMove = 0; break;
				case 1 :
					if (myObject.transform.position.x+tempMyBounds.x/2 >= 192f+MainGame.ShiftX) MyBlockMove = 0; break;
				}
			} else if (MyBlockRotate == 1 || MyBlockRotate == 3) {
				switch (MyBlockMove) {
				case -1 :
					if (myObject.transform.position.x-tempMyBounds.y/2 <= -192f+MainGame.ShiftX) MyBlockMove = 0; break;
				case 1 :
					if (myObject.transform.position.x+tempMyBounds.y/2 >= 192f+MainGame.ShiftX) MyBlockMove = 0; break;
				}
			}
			// Translate works in the sprite's own axes, so each turn uses its own local vector for
			// a 32-unit step left or right. Collider is asked first with the direction.
			switch(MyBlockMove) {
			case -1 :
				switch (MyBlockRotate) {
				case 0 :
					if (!myTetrisBitsHandler.Collider(myObject.transform.position,MyBlockMove))
						myObject.transform.Translate(-32f,0f,0f);
					break;
				case 1 :
					if (!myTetrisBitsHandler.Collider(myObject.transform.position,MyBlockMove))
						myObject.transform.Translate(0f,-32f,0f);
					break;
				case 2 :
					if (!myTetrisBitsHandler.Collider(myObject.transform.position,MyBlockMove))
						myObject.transform.Translate(32f,0f,0f);
					break;
				case 3 :
					if (!myTetrisBitsHandler.Collider(myObject.transform.position,MyBlockMove))
						myObject.transform.Translate(0f,32f,0f);
					break;
				}
				break;
			case 1 :
				switch (MyBlockRotate) {
				case 0 :
					if (!myTetrisBitsHandler.Collider(myObject.transform.position,MyBlockMove))
						myObject.transform.Translate(32f,0f,0f);
					break;
				case 1 :
					if (!myTetrisBitsHandler.Collider(myObject.transform.position,MyBlockMove))
						myObject.transform.Translate(0f,32f,0f);
					break;
				case 2 :
					if (!myTetrisBitsHandler.Collider(myObject.transform.position,MyBlockMove))
						myObject.transform.Translate(-32f,0f,0f);
					break;
				case 3 :
					if (!myTetrisBitsHandler.Collider(myObject.transform.position,MyBlockMove))
						myObject.transform.Translate(0f,-32f,0f);
					break;
				}
				break;
			}
		}
		MyBlockMove = 0;
	}

	private void AlignGrid() {
		// Each case nudges the sprite one unit at a time along a local axis chosen per turn, until
		// the int of y + 261 - ShiftY + offset is a multiple of 32. For example, y -100, ShiftY 0
		// and offset 16 give 177, remainder 17, so 15 steps reach 192.
		switch (MyBlockRotate) {
		case 0 :
			int offset = 16;
			if (MyBlock == 2 || MyBlock == 5) {
				offset = 0;
			}
			while ((int)(myObject.transform.position.y+261f-MainGame.ShiftY+offset)%32 != 0) {
				myObject.transform.Translate(0,1,0);
			}
			break;
		case 1 :
			offset = 0;
			if (MyBlock == 2 || MyBlock == 5 || MyBlock == 4) {
				offset = 16;
			}
			while ((int)(myObject.transform.position.y+261f-MainGame.ShiftY+offset)%32 != 0) {
				myObject.transform.Translate(-1,0,0);
			}
			break;
		case 2 :
			offset = 16;
			if (MyBlock == 2 || MyBlock == 5) {
				offset = 0;
			}
			while ((int)(myObject.transform.position.y+261f-MainGame.ShiftY+offset)%32 != 0) {
				myObject.transform.Translate(0,-1,0);
			}
			break;
		case 3 :
			offset = 0;
			if (MyBlock == 2 || MyBlock == 5 || MyBlock == 4) {
				offset = 16;
			}
			while ((int)(myObject.transform.position.y+261f-MainGame.ShiftY+offset)%32 != 0) {
				myObject.transform.Translate(1,0,0);
			}
			break;
		}
	}

	private void LowerObject() {
		// Bounds are read each frame because the half-height used for the floor test depends on
		// the current turn.
		tempBounds = myObject.GetBounds();
		Vector3 tempMyBounds = tempBounds.size;
		// When the countdown reaches 1, the piece locks if its y is at or below ShiftY + 325;
		// otherwise the game ends.
		if (MyDelay == 1 && transform.position.y <= (MainGame.ShiftY)+325f) {
			// Creating blocks moves and rotations, and stops a second CreateBits from starting;
			// this code only sets it.
			if (!TetrisBitsHandler.Creating) {
				TetrisBitsHandler.Creating = true;
				StartCoroutine(myTetrisBitsHandler.CreateBits(myObject.transform.position, MyBlock, MyBlockRotate));
			}
			MyGemDelay = 5;
			CreateNewObject();
			AlignNewObject();
			MyDelay = 0;
		}
		else if (MyDelay == 1 && transform.position.y > (MainGame.ShiftY)+325f) {
			MainGame.MyGameOver = true;
			// State 54 also falls outside Update's 50 to 53 range, so sprite 7 shows.
			MainGame.GameState = 54;
			MyDelay = 0;
		} else if (MyDelay > 1) {
			// Only while the piece sits above ShiftY + 325 can the countdown be cancelled back to
			// falling, when Collider with 64 reports nothing.
			MyDelay--;
			if (transform.position.y > (MainGame.ShiftY)+325f) {
				if (MyDelay == 0) {
					MyDelay = 20;
				}
				if (!myTetrisBitsHandler.Collider(myObject.transform.position,64))
					MyDelay = 0;
			}
		} else if (MyDelay == 0) {
			// Floor test: the lower edge, found with half the bounds' y size (or x size for
			// quarter turns), is checked against -277 + ShiftY.
			if (MyBlockRotate == 0 || MyBlockRotate == 2) {
				if (myObject.transform.position.y-tempMyBounds.y/2 <= -277f+MainGame.ShiftY) {
					AlignGrid();
					// After landing sets 15, the count runs down to 1 over 14 frames, and the
					// piece locks on the next frame.
					MyDelay = 15;
					return;
				}
			} else if (MyBlockRotate == 1 || MyBlockRotate == 3) {
				if (myObject.transform.position.y-tempMyBounds.x/2 <= -277f+MainGame.ShiftY) {
					AlignGrid();
					MyDelay = 15;
					return;
				}
			}
			switch(MyBlockRotate) {
			case 0 :
				if (!myTetrisBitsHandler.Collider(myObject.transform.position,0)) {
					// Each frame the piece falls (deltaTime × MyDropSpeed × MyBlockDrop + (level −
					// 1) × 1.5) / 32 along a local axis chosen per turn. At 60 frames per second,
					// speed 960, drop 1 and level 1, that is 16 / 32 = 0.5 units; level 5 gives 22
					// / 32.
					myObject.transform.Translate(0,-(Time.deltaTime*MyDropSpeed*MyBlockDrop+(DisplayScore.MyLevel-1)*1.5f)/32,0);
				} else {
					// A collision below snaps the piece to the grid and starts the same countdown
					// as landing on the floor.
					AlignGrid();
					MyDelay = 15;
				}
				break;
			case 1 :
				if (!myTetrisBitsHandler.Collider(myObject.transform.position,0)) {
					myObject.transform.Translate((Time.deltaTime*MyDropSpeed*MyBlockDrop+(DisplayScore.MyLevel-1)*1.5f)/32,0,0);
				} else{
					AlignGrid();
					MyDelay = 15;
				}
				break;
			case 2 :
				if (!myTetrisBitsHandler.Collider(myObject.transform.position,0)) {
					myObject.transform.Translate(0,(Time.deltaTime*MyDropSpeed*MyBlockDrop+(DisplayScore.MyLevel-1)*1.5f)/32,0);
				} else{
					AlignGrid();
					MyDelay = 15;
				}
				break;
			case 3 :
				if (!myTetrisBitsHandler.Collider(myObject.transform.position,0)) {
					myObject.transform.Translate(-(Time.deltaTime*MyDropSpeed*MyBlockDrop+(DisplayScore.MyLevel-1)*1.5f)/32,0,0);
				} else {
					AlignGrid();
					MyDelay = 15;
				}
				break;
			}
		}
	}

	public void RotateObject(sbyte rotate) {
		// Does nothing while Creating is set.
		if (!TetrisBitsHandler.Creating) {
			if (rotate == 1) {
				MyBlockRotate++;
				if (MyBlockRotate > 3) MyBlockRotate = 0;
				myObject.transform.Rotate(0,0,-90, Space.Self);
			} else if (rotate == -1) {
				MyBlockRotate--;
				// MyBlockRotate is a byte, so decrementing 0 wraps to 255, which is then mapped to
				// 3.
				if (MyBlockRotate == 255) MyBlockRotate = 3;
				myObject.transform.Rotate(0,0,90, Space.Self);
			}
			// After turning, pieces other than type 4 shift half a cell in their own axes; type
			// 4's gems form a 2×2 square around the centre, so it needs no shift. If the shifted
			// piece collides or Creating is set, the shift, the turn and the state are undone; the
			// explicit 3 and 0 undo a wrap.
			switch (MyBlockRotate) {
			case 0 :
				if (MyBlock != 4) {
					myObject.transform.Translate(-16,16,0);
					if (myTetrisBitsHandler.Collider(myObject.transform.position,0) || TetrisBitsHandler.Creating) {
						myObject.transform.Translate(16,-16,0);
						if (rotate == 1) {
							MyBlockRotate = 3;
							myObject.transform.Rotate(0,0,90, Space.Self);
						} else if (rotate == -1) {
							MyBlockRotate++;
							myObject.transform.Rotate(0,0,-90, Space.Self);
						}
					}
				}
				break;
			case 1 :
				if (MyBlock != 4) {
					myObject.transform.Translate(16,16,0);
					if (myTetrisBitsHandler.Collider(myObject.transform.position,0) || TetrisBitsHandler.Creating) {
						myObject.transform.Translate(-16,-16,0);
						if (rotate == 1) {
							MyBlockRotate--;
							myObject.transform.Rotate(0,0,90, Space.Self);
						} else if (rotate == -1) {
							MyBlockRotate++;
							myObject.transform.Rotate(0,0,-90, Space.Self);
						}
					}
				}
				break;
			case 2 :
				if (MyBlock != 4) {
					myObject.transform.Translate(16,-16,0);
					if (myTetrisBitsHandler.Collider(myObject.transform.position,0) || TetrisBitsHandler.Creating) {
						myObject.transform.Translate(-16,16,0);
						if (rotate == 1) {
							MyBlockRotate--;
							myObject.transform.Rotate(0,0,90, Space.Self);
						} else if (rotate == -1) {
							MyBlockRotate++;
							myObject.transform.Rotate(0,0,-90, Space.Self);
						}
					}
				}
				break;
			case 3 :
				if (MyBlock != 4) {
					myObject.transform.Translate(-16,-16,0);
					if (myTetrisBitsHandler.Collider(myObject.transform.position,0) || TetrisBitsHandler.Creating) {
						myObject.transform.Translate(16,16,0);
						if (rotate == 1) {
							MyBlockRotate--;
							myObject.transform.Rotate(0,0,90, Space.Self);
						} else if (rotate == -1) {
							MyBlockRotate = 0;
							myObject.transform.Rotate(0,0,-90, Space.Self);
						}
					}
				}
				break;
			}
		}
	}
}

/*
 * Shows one gem of a piece in the next-piece preview. Digits 7 and 8 of the sprite's name pick the
 * preview slot and the gem within it. Each frame the sprite is set from TetrisObject.MyNextObject
 * and moved to that gem's place in the piece's shape. Sprite 4 hides the gem outside the playing
 * states or when settings bit 1 is clear, and the gem dims like the field while paused or over.
 * Start records the resting position that AlignGem returns to before each offset.
 */
using UnityEngine;

public class NextGem : MonoBehaviour
{
    private sbyte ThisTetrisObject;
    private sbyte ThisGemObject;

    private Vector3 myStartPos;

    public tk2dSprite myObject;

    // Use this for initialization
    private void Start()
    {
        // Subtracting 48 turns a digit character into its value, e.g. a '2' at index 7 gives slot
        // 2; the name needs at least nine characters.
        ThisTetrisObject = (sbyte)(myObject.transform.name[7] - 48);
        ThisGemObject = (sbyte)(myObject.transform.name[8] - 48);

        // In portrait the gem is translated by 585 minus its x, which puts it at x 585 when its
        // axes are unturned. The start position is read afterwards, so realignment keeps that
        // spot.
        if (Screen.width < Screen.height)
        {
            myObject.transform.Translate(-myObject.transform.position.x + 585, 0, 0);
        }

        myStartPos = transform.position;



    }


    // Update is called once per frame
    private void Update()
    {

        // The range covers the playing-field values listed in MainGame's comments: 51, 53 and 55.
        if ((MainGame.GameState >= 50) & (MainGame.GameState < 100))
        {
            if (MiscTools.CheckBit(MainGame.MyGameSettings, 1))
            {
                myObject.SetSprite(TetrisObject.MyNextObject[ThisTetrisObject, ThisGemObject]);
            }
            else
            {
                myObject.SetSprite(4);
            }
        }
        else
        {
            myObject.SetSprite(4);
        }
        AlignGem();

        if (MainGame.MyGamePauze || MainGame.MyGameOver)
        {
            myObject.color = new Color32(0, 0, 0, 128);
        }
        else
        {
            myObject.color = new Color32(255, 255, 255, 255);
        }

    }

    private void AlignGem()
    {
        // The gap from the recorded start to the current position, without z, is applied first.
        // When myObject sits on this transform, each frame's offset then starts from the same spot
        // instead of adding onto the last one.
        Vector3 pos = myStartPos - transform.position;
        pos.z = 0;
        myObject.transform.Translate(pos);

        // The slot's first entry less one picks the shape, 0 to 6. Gems 1 to 4 get offsets in
        // multiples of 16, and any other shape or gem index stays at the start spot.
        switch (TetrisObject.MyNextObject[ThisTetrisObject, 0] - 1)
        {
            // Shape 0 lines the four gems up in a column 32 apart, at y -48, -16, 16 and 48.
            case 0:
                switch (ThisGemObject)
                {
                    case 1:
                        myObject.transform.Translate(0, -1 * 48, 0);
                        break;
                    case 2:
                        myObject.transform.Translate(0, -1 * 16, 0);
                        break;
                    case 3:
                        myObject.transform.Translate(0, 1 * 16, 0);
                        break;
                    case 4:
                        myObject.transform.Translate(0, 1 * 48, 0);
                        break;
                }
                break;
            case 1:
                switch (ThisGemObject)
                {
                    case 1:
                        myObject.transform.Translate(-1 * 32, -1 * 16, 0);
                        break;
                    case 2:
                        myObject.transform.Translate(0, -1 * 16, 0);
                        break;
                    case 3:
                        myObject.transform.Translate(0, 1 * 16, 0);
                        break;
                    case 4:
                        myObject.transform.Translate(1 * 32, 1 * 16, 0);
                        break;
                }
                break;
            case 2:
                switch (ThisGemObject)
                {
                    case 1:
                        myObject.transform.Translate(1 * 16, -1 * 32, 0);
                        break;
                    case 2:
                        myObject.transform.Translate(1 * 16, 0, 0);
                        break;
                    case 3:
                        myObject.transform.Translate(1 * 16, 1 * 32, 0);
                        break;
                    case 4:
                        myObject.transform.Translate(-1 * 16, -1 * 32, 0);
                        break;
                }
                break;
            case 3:
                switch (ThisGemObject)
                {
                    case 1:
                        myObject.transform.Translate(0, -1 * 16, 0);
                        break;
                    case 2:
                        myObject.transform.Translate(1 * 32, -1 * 16, 0);
                        break;
                    case 3:
                        myObject.transform.Translate(-1 * 32, 1 * 16, 0);
                        break;
                    case 4:
                        myObject.transform.Translate(0, 1 * 16, 0);
                        break;
                }
                break;
            // Shape 4 puts the gems on the corners of a square, at plus or minus 16 on both axes.
            case 4:
                switch (ThisGemObject)
                {
                    case 1:
                        myObject.transform.Translate(-1 * 16, -1 * 16, 0);
                        break;
                    case 2:
                        myObject.transform.Translate(1 * 16, -1 * 16, 0);
                        break;
                    case 3:
                        myObject.transform.Translate(-1 * 16, 1 * 16, 0);
                        break;
                    case 4:
                        myObject.transform.Translate(1 * 16, 1 * 16, 0);
                        break;
                }
                break;
            case 5:
                switch (ThisGemObject)
                {
                    case 1:
                        myObject.transform.Translate(-1 * 16, 1 * 32, 0);
                        break;
                    case 2:
                        myObject.transform.Translate(-1 * 16, 0, 0);
                        break;
                    case 3:
                        myObject.transform.Translate(-1 * 16, -1 * 32, 0);
                        break;
                    case 4:
                        myObject.transform.Translate(1 * 16, -1 * 32, 0);
                        break;
                }
                break;
            case 6:
                switch (ThisGemObject)
                {
                    case 1:
                        myObject.transform.Translate(-1 * 32, -1 * 16, 0);
                        break;
                    case 2:
                        myObject.transform.Translate(0, -1 * 16, 0);
                        break;
                    case 3:
                        myObject.transform.Translate(1 * 32, -1 * 16, 0);
                        break;
                    case 4:
                        myObject.transform.Translate(0, 1 * 16, 0);
                        break;
                }
                break;
        }
    }

}

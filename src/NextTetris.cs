/*
 * Shows the preview image of a whole next piece. The digit at index 10 of the sprite's name picks
 * the slot. Each frame the sprite is that slot's first MyNextObject entry less one, or sprite 28
 * when hidden, dimmed while paused or over.
 */
using UnityEngine;

public class NextTetris : MonoBehaviour
{
    private sbyte ThisTetrisObject;

    public tk2dSprite myObject;

    // Use this for initialization
    private void Start()
    {
        ThisTetrisObject = (sbyte)(myObject.transform.name[10] - 48);
    }
    // Update is called once per frame
    private void Update()
    {
        if ((MainGame.GameState >= 50) & (MainGame.GameState < 100))
        {
            if (MiscTools.CheckBit(MainGame.MyGameSettings, 0))
            {
                myObject.SetSprite(TetrisObject.MyNextObject[ThisTetrisObject, 0] - 1);
            }
            else
            {
                myObject.SetSprite(28);
            }
        }
        else
        {
            myObject.SetSprite(28);
        }

        if (MainGame.MyGamePauze || MainGame.MyGameOver)
        {
            myObject.color = new Color32(0, 0, 0, 128);
        }
        else
        {
            myObject.color = new Color32(255, 255, 255, 255);
        }

    }

}

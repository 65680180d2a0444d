/*
 * Backdrop sprite for the pause or game-over overlay that MainGame spawns. Start records which of
 * the two it shows, checking game over last so it wins if both flags are set. Update destroys the
 * copy once that condition clears.
 */
using UnityEngine;

public class OptionMenu : MonoBehaviour
{
    public tk2dSprite myObject;
    // 30 := Game Paused
    // 40 := Game Over
    private byte MyMenuOption;

    private void Start()
    {
        myObject = GetComponent<tk2dSprite>();
        myObject.SetSprite(0);
        if (MainGame.MyGamePauze)
        {
            myObject.SetSprite(21);
            myObject.scale = new Vector3(3.5f, 3.5f, 1);
            MyMenuOption = 30;
        }
        if (MainGame.MyGameOver)
        {
            myObject.SetSprite(21);
            myObject.scale = new Vector3(3.5f, 3.5f, 1);
            MyMenuOption = 40;
        }
    }

    private void Update()
    {
        // An object named exactly OptionsMenu is kept; Unity names instantiated copies with a
        // (Clone) suffix, so only those copies are removed.
        if ((MyMenuOption == 30) & (!MainGame.MyGamePauze) & (name != "OptionsMenu"))
        {
            DestroyImmediate(gameObject);
        }
        if ((MyMenuOption == 40) && (!MainGame.MyGameOver) && (name != "OptionsMenu"))
        {

            DestroyImmediate(gameObject);
        }

    }

}

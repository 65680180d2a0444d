/*
 * Caption for the same overlay, showing Paused or Game Over in large centred text and removing
 * itself when that condition ends, as OptionMenu does.
 */
using UnityEngine;

public class OptionMenuText : MonoBehaviour
{
    public tk2dTextMesh myText;
    private int TextShown;


    private void Start()
    {
        myText = GetComponent<tk2dTextMesh>();
        myText.text = string.Empty;
        if (MainGame.MyGamePauze)
        {
            myText.text = string.Format("Paused");
            myText.anchor = TextAnchor.MiddleCenter;
            myText.textureGradient = 2;
            myText.scale = new Vector3(5f, 5, 1);

            myText.Commit();

            TextShown = 53;
        }
        if (MainGame.MyGameOver)
        {
            myText.text = string.Format("Game Over");
            myText.anchor = TextAnchor.MiddleCenter;
            myText.textureGradient = 2;
            myText.scale = new Vector3(5f, 5, 1);
            myText.Commit();

            TextShown = 54;
        }
    }

    private void Update()
    {
        // TextShown stays 0 if neither flag was set at Start, so such a copy is never removed
        // here. Values 53 and 54 mark pause and game over, and an object named exactly
        // OptionsMenuText is always kept.
        if (TextShown > 0)
        {
            if ((TextShown == 53) & (!MainGame.MyGamePauze) & (name != "OptionsMenuText"))
            {
                DestroyImmediate(gameObject);
            }
            if ((TextShown == 54) && (!MainGame.MyGameOver) && (name != "OptionsMenuText"))
            {
                DestroyImmediate(gameObject);
            }
        }
    }
}

// Stand-in for 2D Toolkit (tk2d): sprites, text meshes and the camera, with only the members that
// the game's scripts and the start call. Nothing is drawn; a sprite knows its id, tint and the
// sizes of its collection, and a text mesh shows what was last committed.
using UnityEngine;

/// <summary>The sizes of a collection's sprites, by sprite id; the scene gives them. A sprite
/// without a size is blank placeholder art of size 0.</summary>
public class tk2dSpriteCollectionData
{
    public Vector3[] spriteSizes = new Vector3[0];
}

public class tk2dSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection = new tk2dSpriteCollectionData();

    public int spriteId { get; set; }

    public Color32 color { get; set; } = new Color32(255, 255, 255, 255);

    public Vector3 scale { get; set; } = new Vector3(1, 1, 1);

    public void SetSprite(int newSpriteId)
    {
        spriteId = newSpriteId;
    }

    /// <summary>Bounds centred on the sprite, in its own unturned axes, with the size of its
    /// current sprite.</summary>
    public Bounds GetBounds()
    {
        Vector3 size = spriteId >= 0 && spriteId < Collection.spriteSizes.Length ? Collection.spriteSizes[spriteId] : Vector3.zero;
        return new Bounds(Vector3.zero, new Vector3(size.x * scale.x, size.y * scale.y, size.z * scale.z));
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text { get; set; } = "";

    public TextAnchor anchor { get; set; }

    public int textureGradient { get; set; }

    public Vector3 scale { get; set; } = new Vector3(1, 1, 1);

    /// <summary>What the screen shows: the text as it was at the last Commit, null before.</summary>
    public string CommittedText { get; private set; }

    public void Commit()
    {
        CommittedText = text;
    }
}

public class tk2dCamera : MonoBehaviour
{
    public int nativeResolutionWidth;
    public int nativeResolutionHeight;
}

// Stand-in for 2D Toolkit (tk2d): sprites and text meshes that hold their state. A sprite is a blank
// one-unit square whose MeshRenderer is sized from the sprite's scale. Not the real library.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    private Vector3 spriteScale = Vector3.one;

    public Color color = Color.white;
    public string spriteName = string.Empty;
    public int SortingOrder { get; set; }

    public Vector3 scale
    {
        get => spriteScale;
        set
        {
            spriteScale = value;
            MeshRenderer r = GetComponent<MeshRenderer>();
            if (r != null)
            {
                r.meshSize = new Vector3(value.x, value.y, 0f);
            }
        }
    }

    // The sprite's bounds in its own (local) space.
    public Bounds GetBounds()
    {
        return new Bounds(Vector3.zero, new Vector3(spriteScale.x, spriteScale.y, 0f));
    }

    public void SetSprite(string newSpriteName)
    {
        spriteName = newSpriteName;
    }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int SortingOrder { get; set; }
}

public class tk2dUICamera : MonoBehaviour { }

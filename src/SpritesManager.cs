using UnityEngine;

/// <summary>
/// Sprites of the result screens by name, from the resources.
/// </summary>
public static class SpritesManager
{
    public static Sprite GetSprite_Static(string name)
    {
        return Resources.Load<Sprite>(name);
    }
}

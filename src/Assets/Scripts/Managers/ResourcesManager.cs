/*
 * Loads a Sprite from a Resources folder path through Unity.
 */
using UnityEngine;

public static class ResourcesManager
{
    public static Sprite GetSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }
}

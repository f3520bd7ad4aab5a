using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's sprites by name from Resources/Sprites.
/// </summary>
public class AssetManager : SingletonBase<AssetManager>
{
    private const string SpriteFolder = "Sprites/";

    private readonly Dictionary<string, Sprite> _cache = new Dictionary<string, Sprite>();

    /// <summary>
    /// The sprite with this name, or null when there is none. With keepLoaded the sprite stays in
    /// memory for later calls.
    /// </summary>
    public Sprite GetSprite(string name, bool keepLoaded = false)
    {
        Sprite cached;
        if (_cache.TryGetValue(name, out cached))
        {
            return cached;
        }
        Sprite sprite = Resources.Load<Sprite>(SpriteFolder + name);
        if (sprite == null)
        {
            Debug.LogWarning("AssetManager: sprite " + name + " not found");
        }
        else if (keepLoaded)
        {
            _cache[name] = sprite;
        }
        return sprite;
    }
}

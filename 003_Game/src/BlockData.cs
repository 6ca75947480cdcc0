/*
 * Serializable block record read from JSON, with helpers that load one of its listed images from
 * Resources.
 */
using Assets.Scripts;
using System.Collections.Generic;
using Game.BELBEREL_Engine.Scripts.Data.Types;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class BlockData
{
    public static readonly BlockData Empty = new BlockData { Id = 0 };
    
    public int Id;
    public string Name;
    public BlockCategoryType Category;
    public BlockSizeType Size;

    public bool IsVIP;
    public bool IsDecoration;

    [JsonProperty(PropertyName = "ImageFileNames")] public List<string> ImageFileNamesJSON;

    /// <summary>
    /// With an empty list, Random.Range(0, 0) returns 0, so these return null.
    /// </summary>
    public Sprite GetRandomSprite() => GetSpriteAt(Random.Range(0, ImageFileNamesJSON.Count));
    public Texture2D GetRandomTexture() => GetTextureAt(Random.Range(0, ImageFileNamesJSON.Count));

    public Texture2D GetTextureAt(int index)
    {
        if (index >= ImageFileNamesJSON.Count)
            return null;
        
        // Drops everything from the first dot on, so the extension goes and the folder path stays.
        var baseName = ImageFileNamesJSON[index].Split('.')[0]; // "SkinNormal/TileHouse4_top"
        var folder = baseName.Split('/')[1];
        
        return Resources.Load<Texture2D>(baseName);
    }
    
    public Sprite GetSpriteAt(int index)
    {
        if (index >= ImageFileNamesJSON.Count)
            return null;
        
        // Keeps only the part between the first and second slash, so each entry needs a slash, and
        // loads it from the Tiles folder.
        var baseName = ImageFileNamesJSON[index].Split('.')[0].Split('/')[1].TrimStart(); // "TileHouse4_top"
        
        return Resources.Load<Sprite>($"Tiles/{baseName}");
    }
}

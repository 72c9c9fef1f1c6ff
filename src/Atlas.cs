/*
 * Loads every sprite under "Atlases/<texture name>" for each listed texture into one name-keyed
 * lookup on Awake. GetSprite then serves sprites by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class Atlas : MonoBehaviour
{
    public List<Texture2D> AtlasTextureList;
    private readonly Dictionary<string, Sprite> SpriteDictionary = new Dictionary<string, Sprite>();

    private void Awake()
    {
        foreach (var texture in AtlasTextureList)
        {
            var lSprites = Resources.LoadAll<Sprite>("Atlases/" + texture.name);
            for (var i = 0; i < lSprites.Length; ++i)
            {
                // Dictionary.Add throws if two atlases share a sprite name.
                SpriteDictionary.Add(lSprites[i].name, lSprites[i]);
            }
        }
    }

    public Sprite GetSprite(string spriteName)
    {
        // An unknown name returns null, not an error.
        if (SpriteDictionary.ContainsKey(spriteName))
        {
            return SpriteDictionary[spriteName];
        }

        return null;
    }
}

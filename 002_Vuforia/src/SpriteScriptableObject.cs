/*
 * Holds a serialized sprite list and builds a lookup by name on demand; ReadData skips nulls, and
 * Init must run before nameSpriteDir is read.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteScriptableObject : ScriptableObject
{
	public Dictionary<string, Sprite> nameSpriteDir;

	public List<Sprite> list = new List<Sprite>();

	public void ReadData(List<Sprite> listSprite)
	{
		foreach (Sprite sprite in listSprite)
		{
			if (sprite != null)
			{
				list.Add(sprite);
				Debug.Log(sprite.name);
			}
		}
	}

	public void Init()
	{
		nameSpriteDir = new Dictionary<string, Sprite>();
		for(int i = 0; i < list.Count; i++){
			// Dictionary.Add throws if two sprites share a name.
			nameSpriteDir.Add(list[i].name,list[i]);
		}
	}
}

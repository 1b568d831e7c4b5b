/*
 * Wraps Resources loading for audio clips, prefabs and sprites. Paths are relative to a Resources
 * folder and leave out the file extension. InitSpritesheet fills a sprite cache keyed by name, and
 * LoadSpriteFromSpritesheet reads from it.
 */
using UnityEngine;
using System.Collections;

public class OGResourceMgr : Singleton<OGResourceMgr> {
	
	private Hashtable m_spritesCache = new Hashtable();

	public OGResourceMgr (){
	}
	
	public AudioClip LoadAudioClip(string clipName){
		return (AudioClip)Resources.Load(clipName);
	}
	
	public GameObject LoadPrefab(string prefabName){
		// A missing asset casts to null, while an asset of another type makes the cast throw.
		return (GameObject)Resources.Load(prefabName);
	}
	
	public GameObject LoadPrefabAsGameObject(string prefabName){
		return GameObject.Instantiate(Resources.Load(prefabName)) as GameObject;
	}
	
	public Sprite LoadSprite(string spriteName){
		return Resources.Load<Sprite>(spriteName);
	}
	
	public GameObject LoadSpriteObj(string spriteName){
		GameObject obj = new GameObject();
		obj.name = spriteName;
		obj.AddComponent<SpriteRenderer>();
		obj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(spriteName); 
		return obj;
	}
	
	public void InitSpritesheet(string spritesheetName){
		if(m_spritesCache == null) {
			m_spritesCache = new Hashtable();
		}
		
		Sprite[] sprites = Resources.LoadAll<Sprite>(spritesheetName);
		
		// The first sprite loaded under a name is kept, so a same-named sprite from a later sheet
		// is ignored.
		foreach(Sprite sprite in sprites){
			if(!m_spritesCache.Contains(sprite.name)){
				m_spritesCache.Add(sprite.name,sprite);
			}
		}
	}
	
	public void ClearSpritesheetCache(){
		m_spritesCache.Clear();
	}
	
	public Sprite LoadSpriteFromSpritesheet(string name){
		// Returns null until InitSpritesheet has loaded a sheet with that name, and again after
		// ClearSpritesheetCache.
		if(m_spritesCache.Contains(name)){
			return (Sprite)m_spritesCache[name];
		}else{
			return null;
		}
	}
	
	/// <summary>
	/// The new object is created at the origin, and a name not in the cache leaves its renderer
	/// without a sprite.
	/// </summary>
	public GameObject LoadSpriteObjFromSpritesheet(string spriteName){
		GameObject obj = new GameObject();
		obj.name = spriteName;
		obj.AddComponent<SpriteRenderer>();
		obj.GetComponent<SpriteRenderer>().sprite = LoadSpriteFromSpritesheet(spriteName);
		return obj;
	}
	
}

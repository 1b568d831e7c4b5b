/*
 * Keeps pools of inactive prefab copies, keyed by name, and hands them out in round-robin order.
 * AddNewObject loads a prefab from the Resources Prefabs path and fills its pool through
 * CreateContainer, which also starts that pool's counter at zero. Spawn3D, Spawn2D and
 * ChangeParent read objectContainer and objectCountContainer together and advance the counter, so
 * a pool must be filled before they are called with its key. ResetAll deactivates every pooled
 * object, and DestroyAll destroys them and forgets all pools.
 */
using UnityEngine;
using System.Collections.Generic;

public class OGObjectMgr : Singleton<OGObjectMgr> {
	
	public Dictionary<string,List<GameObject>> objectContainer = new Dictionary<string,List<GameObject>>();
	/// <summary>
	/// Holds the index of the next object to hand out from the matching list; CreateContainer and
	/// DestroyAll keep both dictionaries on the same keys.
	/// </summary>
	public Dictionary<string,int> objectCountContainer = new Dictionary<string,int>();

	public OGObjectMgr (){
	}

	/// <summary>
	/// Returns the existing list for a name, or registers an empty list with a counter of zero, so
	/// repeated AddNewObject calls for one name append to one pool.
	/// </summary>
	public List<GameObject> CreateContainer(string prefabName){
		if(!objectContainer.ContainsKey(prefabName)){
			List<GameObject> objectList = new List<GameObject>();
			objectContainer.Add(prefabName, objectList);
			objectCountContainer.Add(prefabName, 0);
			return objectList;
		}else{
			return objectContainer[prefabName];
		}	
	}

	public void AddNewObject(GameObject prefabObject ,uint capacity, string objParentName){
		
		// Only the object's name is used: it becomes the pool key and selects the asset under
		// Prefabs.
		string prefabName = prefabObject.name;
		GameObject objParent = GameObject.Find(objParentName);
		
		List<GameObject> containingList = CreateContainer(prefabName);
		
		GameObject tempObj = Singleton<OGResourceMgr>.Instance.LoadPrefab("Prefabs/" + prefabName);
		
		if(tempObj == null){
			Debug.LogError(" ObjectMgr : Error Instantiating Prefab, pls fix your prefab object > Name : " + prefabName);
			return;
		}
		
		// Unity names each clone "Name(Clone)", and the loop appends the index, so a capacity of 3
		// gives the suffixes 0, 1 and 2.
		for(int i = 0; i < capacity; i++){
			
			GameObject newObject = GameObject.Instantiate(tempObj);
			newObject.gameObject.SetActive(false);
			newObject.transform.name = 	newObject.transform.name + i;
			if(objParent != null){
				newObject.transform.parent = objParent.transform;
			}
			newObject.transform.position = Vector3.zero;
			containingList.Add(newObject);
		}
		
	}
	
	public void AddNewObject(string prefabName ,uint capacity, GameObject objParent){
		AddNewObject(prefabName,string.Empty,capacity,string.Empty,objParent);
	}
	
	public void AddNewObject(string prefabName ,uint capacity, string objParentName){
		AddNewObject(prefabName,string.Empty,capacity,objParentName,null);
	}
	
	/// <summary>
	/// folder is prepended without a separator, so it needs its own trailing slash: folder
	/// "Enemies/" with name "Bat" loads "Prefabs/Enemies/Bat".
	/// </summary>
	public void AddNewObject(string prefabName, string folder,uint capacity, string objParentName, GameObject objectParent){
		
		GameObject objParent = null;
		
		// Unity's bool conversion treats a destroyed object like null, so a destroyed parent falls
		// back to a lookup by objParentName; with neither, copies stay at the scene root.
		if(objectParent){
			objParent = objectParent.gameObject;
		}else{
			objParent = GameObject.Find(objParentName);
		}
		
		//Create container if it is not exist
		List<GameObject> containingList = CreateContainer(prefabName);
	
		GameObject tempObj = Singleton<OGResourceMgr>.Instance.LoadPrefab("Prefabs/" + folder + prefabName);
		
		if(tempObj == null){
			Debug.LogError(" ObjectMgr : Error Instantiating Prefab, please put your prefab to Resources/Prefabs folder, Name : " + prefabName);
			return;
		}
	
		for(int i = 0; i < capacity; i++){
			
			GameObject newObject = GameObject.Instantiate(tempObj);
			newObject.gameObject.SetActive(false);
			newObject.transform.name = newObject.transform.name + i;
			Debug.Log("Create Prefab : " + prefabName);
			if(objParent != null){
				newObject.transform.parent = objParent.transform;
			}
			newObject.transform.position = Vector3.zero;
			containingList.Add(newObject);
		}
		
	}
	
	public GameObject Spawn3D(string prefabname, Vector3 position){
		
		// With three pooled objects, calls return indices 0, 1 and 2, then wrap to 0. Objects that
		// are still active are handed out again when their turn comes round.
		List<GameObject> objectList = objectContainer[prefabname];

		if(objectCountContainer[prefabname] >= objectList.Count){
			objectCountContainer[prefabname] = 0;
		}
		
		GameObject returnObj = objectList[objectCountContainer[prefabname]];
		
		objectCountContainer[prefabname]++;
		
		// Velocities are cleared so a reused object does not keep its earlier motion.
		if(returnObj.GetComponent<Rigidbody2D>() != null){
			returnObj.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		}
		if(returnObj.GetComponent<Rigidbody>() != null){
			returnObj.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		// The position is local, so it is relative to the pool parent when there is one.
		returnObj.transform.localPosition = position;
		returnObj.gameObject.SetActive(true);
		
		return returnObj;
	}
	
	public GameObject Spawn2D(string prefabname, Vector2 position){
		
		List<GameObject> objectList = objectContainer[prefabname];

		if(objectCountContainer[prefabname] >= objectList.Count){
			objectCountContainer[prefabname] = 0;
		}
		
		
		GameObject returnObj = objectList[objectCountContainer[prefabname]];

		objectCountContainer[prefabname]++;
		
		
		if(returnObj.GetComponent<Rigidbody2D>() != null){
			returnObj.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		}
		if(returnObj.GetComponent<Rigidbody>() != null){
			returnObj.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		
		returnObj.transform.localPosition = position;
		returnObj.gameObject.SetActive(true);
		
		return returnObj;
	}
	
	/// <summary>
	/// When isEnabled is false, the object keeps its active state and its world position, which
	/// Unity's parent setter preserves.
	/// </summary>
	public GameObject ChangeParent(string prefabname,GameObject objParent, bool isEnabled = false){
		List<GameObject> objectList = objectContainer[prefabname];	
		
		if(objectCountContainer[prefabname] >= objectList.Count){
			objectCountContainer[prefabname] = 0;
		}
	
		GameObject returnObj = objectList[objectCountContainer[prefabname]];

		objectCountContainer[prefabname]++;
		
		if(objParent != null){
			returnObj.transform.parent = objParent.transform;	
		}
		if(isEnabled){
			returnObj.transform.localPosition = Vector3.zero;
			returnObj.gameObject.SetActive(true);
		}
		return returnObj;
	}
	
	public GameObject ChangeParent(string prefabname,string objParentName, bool isEnabled = false){
		GameObject objParent = GameObject.Find(objParentName);
		
		if(!objectContainer.ContainsKey(prefabname)){
			Debug.LogWarning("Prefab Missing , Please add object to list via AddObject, Name : " + prefabname);
		}
		
		List<GameObject> objectList = objectContainer[prefabname];
		
		if(objectCountContainer[prefabname] >= objectList.Count){
			objectCountContainer[prefabname] = 0;
		}
	
		
		GameObject returnObj = objectList[objectCountContainer[prefabname]];

		objectCountContainer[prefabname]++;
		
		if(objParent != null){
			returnObj.transform.parent = objParent.transform;	
		}
		if(isEnabled){
			returnObj.transform.localPosition = Vector3.zero;
			returnObj.gameObject.SetActive(true);
		}
		return returnObj;
	}
	

	/// <summary>
	/// After this call, every key must be filled again with AddNewObject before the next spawn.
	/// </summary>
	public void DestroyAll(){
		foreach(KeyValuePair<string,List<GameObject>> keyValue in objectContainer){
			List<GameObject> objectList = keyValue.Value; 
			foreach(GameObject obj in objectList){
				GameObject.Destroy(obj);	
			}
		}
		
		objectContainer.Clear();
		objectCountContainer.Clear();
		
		objectContainer = new Dictionary<string,List<GameObject>>();
		objectCountContainer = new Dictionary<string,int>();
		
	}
	/// <summary>
	/// Pools and counters stay, so the next spawn continues from the current counter.
	/// </summary>
	public void ResetAll(){
		foreach(KeyValuePair<string,List<GameObject>> keyValue in objectContainer){
			List<GameObject> objectList = keyValue.Value; 
			foreach(GameObject obj in objectList){
				obj.SetActive(false);
			}
		}
	}
	
}

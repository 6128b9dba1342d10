/*
 * Keeps a pool of inactive copies of one prefab so callers can reuse them instead of instantiating
 * and destroying them. Two parallel lists hold each instance and whether its slot is free.
 * nextFree hands out a free slot and grows the pool by ten when every slot is taken. freeObject
 * deactivates an instance and marks its slot free again.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// This Class is for Pooling objects, Instantiate memory
///  create create / delete objects time to time.
/// This will create a pool of objects , use existing free objects in scene
///  Helps in low end mobile devices with limited ram and memory resources.
/// </summary>

[System.Serializable]
public class ObjectRecycler
{	
	/// <summary>
	/// Index where nextFree starts scanning; every slot below it is taken, and freeObject keeps
	/// that true by moving it back to any lower index it frees.
	/// </summary>
	private int nextFreeLoopStart = 0;
	[SerializeField] private List<GameObject> objectStore = new List<GameObject>();
	[SerializeField] private List<bool> availableObjects = new List<bool>();
	GameObject PrefabReff;
    GameObject _Parent;

    public ObjectRecycler(GameObject go,int maxObjects)
    {
        Create(go, maxObjects, null);
    }

    public ObjectRecycler(GameObject go, int maxObjects,GameObject parent)
    {
        Create(go, maxObjects,parent);
    }

    void Create(GameObject go , int maxObjects , GameObject parent)
	{
		if(go == null)
		{
			DebugUtils.LogError("ObjectRecycler:: Prefab reff is null, Not creating pool");
			return;
		}
		PrefabReff = go;

		for(int i=0;i<maxObjects;i++)
		{
			// Copies start inactive at the prefab's own position and rotation; names restart at _0
			// for each batch, so later batches repeat names.
			GameObject newObject = (GameObject)Object.Instantiate(go,go.transform.position,go.transform.rotation);
			newObject.name = go.name + "_" + i;
			newObject.SetActive(false);
			objectStore.Add(newObject);
			availableObjects.Add(true);
			if(parent)
			{
				newObject.transform.parent = parent.transform;
                _Parent = parent;
			}
		}
	}
	
	public GameObject[] GetPoolingObjects()
	{
		return objectStore.ToArray();
	}
	
	public GameObject nextFree
	{
		get
		{
			// Marks the slot taken and returns the instance still inactive, so the caller must
			// activate it; with slots 0 and 1 taken and a start of 0, this returns slot 2 and
			// leaves the start at 2.
			while(nextFreeLoopStart < availableObjects.Count)
			{
				if(availableObjects[nextFreeLoopStart])
				{
					availableObjects[nextFreeLoopStart] = false;
					return objectStore[nextFreeLoopStart];
				}
				nextFreeLoopStart++;
            }
            // With no free slot left, ten more instances are added under the same parent and the
            // getter calls itself to take the first new one.
            if (AllObjectsUsed())
            {
                Create(PrefabReff, 10, _Parent);
            }
			return nextFree;
		}
	}

    bool AllObjectsUsed()
    {
        bool allUsed = true;
        for (int i = 0; i < availableObjects.Count;i++ )
        {
            if (availableObjects[i])
            {
                allUsed = false;
                break;
            }
        }
        return allUsed;
    }
	
	public void freeObject(GameObject objectToFree)
	{
		int index = 0;
		index = objectStore.IndexOf(objectToFree);
		if(index >= 0)
		{
			if(index < nextFreeLoopStart)
				nextFreeLoopStart = index;
			objectToFree.transform.position = Vector3.zero;	
			objectToFree.SetActive(false);
			availableObjects[index] = true;
		}
	}

    public void DestroyMe()
    {
        availableObjects.Clear();
        PrefabReff = null;
        _Parent = null;
        for (int i = 0; i < objectStore.Count;i++ )
        {
            if (objectStore[i])
            {
                GameObject.Destroy(objectStore[i]);

            }

        }
    }
}

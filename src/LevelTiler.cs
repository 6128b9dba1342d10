/*
 * Builds an endless track by placing pooled copies of prefab tiles end to end along z, or along x
 * when SpawnXAxis is set. InitTiler creates one ObjectRecycler per prefab slot and resets the
 * spawn point to the tiler's position. Unless spawnSequence is set, it then lays m_InitalLength
 * random tiles; otherwise callers place tiles through Spawn using pool indexes. Each placed tile
 * advances spawnpos by m_Length and is listed in spawnedItems. RemoveLevelItem returns a listed
 * tile to the pool that holds it and lays one new random tile at the far end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelTiler : MonoBehaviour, ILevelTilerSpawnSequence
{
    public const string TAG = "LevelTiler";
    [SerializeField]
    private GameObject[] PrefabReffs = null;

    [SerializeField]private List<ObjectRecycler> pool = new List<ObjectRecycler>();
    [SerializeField]private int m_InitalLength = 3;
    /// <summary>
    /// Pool index of the last tile placed. InitTiler sets it to -1, so the first random pick never
    /// matches it.
    /// </summary>
    private int lastSpawnedItem = 0;

    private int spawnItem = 0;
    /// <summary>
    /// Counts consecutive random picks that equalled lastSpawnedItem. SpawnItem resets it to 0.
    /// </summary>
    private int CurRecursion = 0;

    /// <summary>
    /// Distance between consecutive tile origins along the spawn axis, in world units.
    /// </summary>
    [SerializeField]private float m_Length = 3288;

    private Vector3 spawnpos = Vector3.zero;

    [SerializeField]
    private bool testing = false;
    [SerializeField]
    private bool spawnSequence = false;
    [SerializeField]
    [Range(0, 20)]
    private int poolSize = 10;

    private int rand = 0;
    /// <summary>
    /// While true, CreateRandom places nothing, so removed tiles are not replaced. InitTiler sets
    /// it back to false.
    /// </summary>
    public bool CustomDisabled = false;
    [SerializeField]
    private bool SpawnXAxis = false;

    [SerializeField]private List<GameObject> spawnedItems = new List<GameObject>();

    void Start()
    {
        if (testing)
            InitTiler();
    }
    /// <summary>
    /// Destroys every pooled object. With ClearPool, the recyclers themselves are also destroyed
    /// and dropped, and InitTiler rebuilds them through CreatePool.
    /// </summary>
    public void ClearAll(bool ClearPool = true)
    {
        for (int cnt = 0; cnt < pool.Count; ++cnt)
        {
            GameObject[] objs = pool[cnt].GetPoolingObjects();
            for (int clObj = 0; clObj < objs.Length; ++clObj)
            {
                Destroy(objs[clObj]);
            }
        }
        if (ClearPool)
        {
            for (int clObj = 0; clObj < pool.Count; ++clObj)
            {
                pool[clObj].DestroyMe();
            }
            pool.Clear();
        }
        spawnedItems.Clear();
    }
    public void SetPrefabs(GameObject[] prefabs)
    {
        ClearAll();
        PrefabReffs = prefabs;
        
    }
    public void InitTiler()
    {
        if (PrefabReffs.Length <= 0) return;

        CreatePool();

        Spawnpos = transform.position;
        lastSpawnedItem = -1;
        CustomDisabled = false;
        if(!spawnSequence)
        {
            for (int count = 0; count < m_InitalLength; ++count)
                CreateRandom();
        }

    }
    public void CreatePool()
    {
        for (int cnt = 0; cnt < PrefabReffs.Length; ++cnt)
        {
            if (PrefabReffs[cnt] != null)
            {
                ObjectRecycler recycler = new ObjectRecycler(PrefabReffs[cnt], poolSize, gameObject);

                pool.Add(recycler);
            }
            else
            {
                ObjectRecycler recycler = new ObjectRecycler(PrefabReffs[cnt - 1], poolSize, gameObject);

                pool.Add(recycler);
            }

        }
    }
    public Vector3 Spawnpos
    {
        get { return spawnpos; }
        set { spawnpos = value; }
    }

    private void CreateRandom()
    {
        if (CustomDisabled) return;
        
        if (PrefabReffs.Length <= 0)
        {
            DebugUtils.LogError("LevelTiler::Prefab reffs are not present ");
            return;
        }
        GetRandValue();
        // A pick equal to the previous tile is retried by recursion. After more than 10 repeats,
        // the last prefab index is used instead. For example, with one prefab the second tile's
        // picks are all 0; on the eleventh retry rand is set to 0, and that tile is placed.
        if (rand == lastSpawnedItem)
        {
            CurRecursion++;
            if (CurRecursion > 10)
            {
                DebugUtils.LogWarning("Spawning level, recursion excedded");
                rand = PrefabReffs.Length - 1;
            }
            else
            {
                
                CreateRandom();
                return;
            }
        }
        SpawnItem(rand);
    }

    private void SpawnItem(int item)
    {
        spawnItem = item;
        CurRecursion = 0;
        // The tile comes from the recycler at the same index as the prefab. If none is free,
        // nothing is placed and the spawn point does not move.
        GameObject levelObj = pool[spawnItem].nextFree;

        if (levelObj)
        {
            lastSpawnedItem = spawnItem;
            levelObj.transform.parent = gameObject.transform;
            // The spawn point gives x and, along z, the forward z; each prefab keeps its own height
            // and, along x, its own side offset.
            levelObj.transform.position = new Vector3(Spawnpos.x, levelObj.transform.position.y, SpawnXAxis ? levelObj.transform.position.z : Spawnpos.z);
            levelObj.SetActive(true);
            // LevelChunkTrigger matches this tag before handing a tile back through
            // RemoveLevelItem.
            levelObj.tag = "LevelTile";
            // For example, with the default m_Length of 3288 and a start at z 0, tiles land at z
            // 0, 3288 and 6576.
            if (SpawnXAxis)
                spawnpos.x += m_Length;
            else
                spawnpos.z += m_Length;

            spawnedItems.Add(levelObj);
        }
        else
        {
            DebugUtils.Warning("=> LevelTiler.cs :: SpawnItem :: Free object not found in the pool." + spawnItem);
        }
    }

    public List<GameObject> GetSpawnedItems()
    {
        return spawnedItems;
    }

    /// <summary>
    /// The integer overload of Range excludes the maximum, so rand runs from 0 to
    /// PrefabReffs.Length - 1.
    /// </summary>
    private void GetRandValue()
    {
        rand = UnityEngine.Random.Range(0, PrefabReffs.Length);
    }

    public int GetPrefabLength()
    {
        return PrefabReffs.Length;
    }

    public void RemoveLevelItem(GameObject go)
    {
        // Only a tile currently listed in spawnedItems is freed and replaced. The loop below finds
        // which recycler holds it.
        bool found = spawnedItems.Contains(go);

        int foundPos = -1;
        bool inLoop = false;
        for (int i = 0; i < pool.Count; ++i)
        {
            ObjectRecycler rycler = pool[i];
            GameObject[] objs = rycler.GetPoolingObjects();
            for (int obj = 0; obj < objs.Length; ++obj)
            {
                if (objs[obj]==go)
                {
                    foundPos = i;
                    inLoop = true;
                    break;
                }
            }
            if (inLoop)
                break;
            
        }
        if (found)
        {
            spawnedItems.Remove(go);
            pool[foundPos].freeObject(go);
            // The replacement lands at the end of the track, because spawnpos only moves forward.
            CreateRandom();
        }
    }

    /// <summary>
    /// Places tiles in the given order by pool index, with no repeat check. Each entry still
    /// advances the spawn point.
    /// </summary>
    public void Spawn(int[] sequence)
    {
        for(int seq = 0 ; seq < sequence.Length; ++ seq )
        {
            SpawnItem(sequence[seq]);
        }
    }
}

/*
 * Pools prefab instances loaded from Resources, keyed by resource path, and offers create methods
 * for the game's prefabs. Each new instance is named after its path, so DestroyObj can return it
 * to the matching pool list under the ObjPool transform. InstantiateObj reuses a pooled object
 * when one is available. The component also sets itself as the shared instance in Awake and
 * initializes the loading screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceManager : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so Shared is null until this component has awoken.
    /// </summary>
    static ResourceManager _shared;
    public static ResourceManager Shared
    {
        get
        {
            return _shared;
        }
    }

    /// <summary>
    /// Pool lists are keyed by resource path, which is also the name given to every object this
    /// class creates.
    /// </summary>
    Dictionary<string, List<GameObject>> resourceObjectPool = new Dictionary<string, List<GameObject>>();
    [SerializeField]
    Transform BlockContainer;
    [SerializeField]
    Transform ObjPool;

    [SerializeField]
    ShotLoading shotLoading;

    void Awake()
    {
        _shared = this;
        // Calls the loading screen's Awake directly, so ShotLoading.Shared is set and the screen
        // is hidden even if Unity has not woken that object itself.
        shotLoading.Awake();
    }

    
    /// <summary>
    /// Does not destroy or deactivate the object; it only reparents it under ObjPool and pools it.
    /// Its name must be a path already used with InstantiateObj, otherwise the dictionary indexer
    /// throws KeyNotFoundException.
    /// </summary>
    public void DestroyObj(GameObject obj)
    {
        obj.transform.SetParent(ObjPool);
        resourceObjectPool[obj.name].Add(obj);
    }

    /// <summary>
    /// The first request for a path creates its pool list and a new instance. Later requests take a
    /// pooled object when the list has one, detaching it to the scene root, and otherwise
    /// instantiate a new one. A reused object keeps whatever state it had when it was pooled.
    /// </summary>
    public GameObject InstantiateObj(string path)
    {
        GameObject obj;
        List<GameObject> listObjectPool;

        if (resourceObjectPool.TryGetValue(path, out listObjectPool) == false)
        {
            resourceObjectPool.Add(path, new List<GameObject>());

            obj = Instantiate(Resources.Load(path)) as GameObject;
            obj.name = path;
        }
        else if (listObjectPool.Count > 0)
        {
            obj = listObjectPool.Pop();
            obj.transform.SetParent(null);
        }
        else
        {
            obj = Instantiate(Resources.Load(path)) as GameObject;
            obj.name = path;
        }

        return obj;
    }


    public StageChange CreateStageChange()
    {
        GameObject obj = InstantiateObj("Prefab/StageChange");
        return obj.GetComponent<StageChange>();   
    }

    public GameObject CreateBG(string name)
    {
        return InstantiateObj(string.Format("Prefab/BG/{0}",name));
    }

    public HeroUnit CreateHeroUnit()
    {
        GameObject obj = InstantiateObj("Prefab/HeroUnit");
        return obj.GetComponent<HeroUnit>();
    }

    public MonsterUnit CreateMonsterUnit()
    {
        GameObject obj = InstantiateObj("Prefab/MonsterUnit");
        return obj.GetComponent<MonsterUnit>();
    }

    /// <summary>
    /// Blocks go under BlockContainer when it is assigned. Otherwise they stay wherever
    /// InstantiateObj left them, at the scene root.
    /// </summary>
    public Block CreateBlock()
    {
        GameObject obj = InstantiateObj("Prefab/Block");
        if (BlockContainer != null)
        {
            obj.transform.parent = BlockContainer;
        }
        return obj.GetComponent<Block>();
    }

    public Block CreateBlock_Hero()
    {
        GameObject obj = InstantiateObj("Prefab/HeroBlock");
        if (BlockContainer != null)
        {
            obj.transform.parent = BlockContainer;
        }
        return obj.GetComponent<Block>();
    }

    public Block CreateBlock_Special()
    {
        GameObject obj = InstantiateObj("Prefab/SpecialBlock");
        if (BlockContainer != null)
        {
            obj.transform.parent = BlockContainer;
        }
        return obj.GetComponent<Block>();
    }


    public Block CreateBlock_Monster()
    {
        GameObject obj = InstantiateObj("Prefab/MonsterBlock");
        if (BlockContainer != null)
        {
            obj.transform.parent = BlockContainer;
        }
        return obj.GetComponent<Block>();
    }

    /// <summary>
    /// Unlike the block methods, lines are not parented to any container here.
    /// </summary>
    public tk2dSlicedSprite CreateLine()
    {
        GameObject obj = InstantiateObj("Prefab/Line");

        return obj.GetComponent<tk2dSlicedSprite>();
    }

    public GameEnding CreateGameEnding()
    {
        GameObject obj = InstantiateObj("Prefab/GameEnding");

        return obj.GetComponent<GameEnding>();
    }
}

/*
 * Reuses inactive copies of prefabs through per-name stacks held by one scene-wide instance, which
 * is registered in Awake. Add fills a stack keyed by the prefab's name, Spawn pops a copy or
 * instantiates a new one when the stack is empty, and Despawn deactivates a copy and pushes it
 * back. Every lookup uses the object's current name, so that name must equal a pool key.
 */
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class SelvilinPoolObject
{
    public string poolName;
    public Stack<GameObject> pool;
    public int limit = 1;
}

public class SelvilinPoolManager : MonoBehaviour
{

    static SelvilinPoolManager _instance;

    public static SelvilinPoolManager Instance { get { return _instance; } }

    public Dictionary<string, SelvilinPoolObject> PoolCollection;

    public void OnApplicationQuit()
    {
        _instance = null;
    }

    void Awake()
    {
        // A second instance logs an error and leaves the first one registered, and its own
        // PoolCollection stays null.
        if (_instance != null)
        {
            Debug.LogError("Multiple instances");
            return;
        }
        PoolCollection = new Dictionary<string, SelvilinPoolObject>();
        _instance = this;

    }

    public static void Add(GameObject obj, int limit = 1)
    {
        // For these three names, one extra throwaway copy is placed at (1000, 1000, 0) and
        // destroyed after one second. It never enters the pool.
        if (obj.name == "GamePieceTemplate" || obj.name == "Checker" || obj.name == "DummyLine")
        {
            GameObject temp = Instantiate(obj) as GameObject;
            temp.transform.position = new Vector3(1000, 1000, 0);
            Destroy(temp,1f);
        }


        if (!Instance.PoolCollection.ContainsKey(obj.name))
        {
            
            SelvilinPoolObject vo = new SelvilinPoolObject();
            vo.poolName = obj.name;
            vo.pool = new Stack<GameObject>();
            vo.limit = limit;
            Instance.PoolCollection.Add(obj.name, vo);

        }
        // Each call adds another batch of copies, even to an existing pool, and uses the limit
        // stored when the pool was first created. Adding a name twice with limit 3 leaves six
        // copies.
        for (int i = 0; i < Instance.PoolCollection[obj.name].limit; i++)
        {
            GameObject go = Instantiate(obj) as GameObject;
            go.name = "[Cache]"+obj.name;
            if (obj.name == "GamePieceTemplate")
            {
                go.transform.parent = GameObjectHelper.Instance.PiecePanel;
            }
            else if (obj.name == "DummyLine")
            {
                go.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
            }

            go.SetActive(false);
            Instance.PoolCollection[obj.name].pool.Push(go);
        }

    }

    public static GameObject Spawn(GameObject obj, Vector3 pos, Quaternion rot)
    {
        GameObject go;
        // An unregistered name throws from the dictionary indexer, so Add must run first for that
        // prefab.
        if (Instance.PoolCollection[obj.name].pool.Count > 0)
        {
            go = Instance.PoolCollection[obj.name].pool.Pop();
        }
        else
        {
            go = Instantiate(obj, pos, rot) as GameObject;
        }
        go.transform.position = pos;
        go.transform.rotation = rot;
        go.SetActive(true);
        return go;
    }

    public static void Despawn(GameObject obj)
    {
        obj.SetActive(false);
        Instance.PoolCollection[obj.name].pool.Push(obj);
        if (obj.name == "Checker")
        {
            obj.transform.parent = GameObjectHelper.Instance.CacheCheckerPanel;
        }
        obj.name = "[Cache]" + obj.name;
    }


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

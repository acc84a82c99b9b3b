using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool of enemies for each Resources path that DifficultEndlessManager spawns. The pools are
/// static, so they outlive a scene; instances destroyed with it are dropped.
/// </summary>
public class PoolManager
{
    public static Dictionary<string, PoolManager> dicPools = new Dictionary<string, PoolManager>()
    {
        { DifficultEndlessManager.flycam, new PoolManager(DifficultEndlessManager.flycam) },
        { DifficultEndlessManager.explosionBot, new PoolManager(DifficultEndlessManager.explosionBot) }
    };

    private string path;
    private List<GameObject> instances = new List<GameObject>();

    public PoolManager(string path)
    {
        this.path = path;
    }

    /// <summary>
    /// Hands back an inactive instance again, else a new copy of the prefab, active.
    /// </summary>
    public GameObject GetObjectInstance()
    {
        instances.RemoveAll(go => go == null);
        GameObject instance = instances.Find(go => !go.activeSelf);
        if (instance == null)
        {
            instance = Object.Instantiate(Resources.Load(path) as GameObject);
            instances.Add(instance);
        }
        instance.SetActive(true);
        return instance;
    }

    public void OnInactive(GameObject go)
    {
        go.SetActive(false);
        if (!instances.Contains(go))
        {
            instances.Add(go);
        }
    }
}

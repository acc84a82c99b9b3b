/*
 * Serializable data holders: DifInfo pairs a prefab path with an index, and BotProperties holds
 * vertical movement range and speed values.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DifInfo
{
    public string DifPrefab;
    public int Index;
    public string BotProperties;

    public DifInfo(string difPrefab, int index)
    {
        DifPrefab = difPrefab;
        Index = index;
    }

    public DifInfo(int index)
    {
        List<string> listDif = new List<string>() { "enemy/FlycamEnemy", "enemy/ExplosionBot" };
        // The int overload of Random.Range excludes the upper bound, so index 0 or 1 is picked
        // with equal chance.
        DifPrefab = listDif[Random.Range(0, 2)];
        Index = index;
    }
}
[System.Serializable]
public class BotProperties
{
    public float MinMoveY;
    public float MaxMoveY;
    public float MinMoveSpeed;
    public float MaxMoveSpeed;
    public float MoveSpeed;
}

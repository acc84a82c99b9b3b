using System.Collections.Generic;

/// <summary>
/// The story levels' data that DifficultManager reads: the obstacles of each level index.
/// </summary>
[System.Serializable]
public class LevelConfig
{
    public List<LevelInfo> Levels;
}

[System.Serializable]
public class LevelInfo
{
    public List<DifInfo> Obstacles;
}

/*
 * Calls the game's helpers and state switch directly and compares exact results: compression,
 * random picks, level lookup, endless spawning, finish sizing, hex colours and end states. The
 * spawning and state tests first reach a game state through Host commands. The private level
 * config is read by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void CompressRoundTripsAndRejectsNonBase64()
    {
        // Mixes accented, CJK and emoji characters with a newline. Null and empty give "" both
        // ways.
        var text = "Swing, wörld! — 你好 🎉\nline two";
        var packed = CompressUtility.CompressString(text);
        Assert.NotEqual(text, packed);
        Assert.Equal(text, CompressUtility.DecompressString(packed));
        Assert.Equal("", CompressUtility.CompressString(null));
        Assert.Equal("", CompressUtility.CompressString(""));
        Assert.Equal("", CompressUtility.DecompressString(null));
        Assert.Equal("", CompressUtility.DecompressString(""));
        Assert.Throws<FormatException>(() => CompressUtility.DecompressString("not base64!"));
    }

    [Fact]
    public void RandomPosPicksDistinctIndexesInRange()
    {
        // Takes values as (start, count, end): count distinct values in [start, end). Asking for 6
        // from 2..7 gives all of them, and 7 does not fit.
        var some = DifficultManager.randomPos(2, 3, 8);
        Assert.Equal(3, some.Distinct().Count());
        Assert.All(some, i => Assert.InRange(i, 2, 7));
        Assert.Equal(Enumerable.Range(2, 6), DifficultManager.randomPos(2, 6, 8).OrderBy(i => i));
        Assert.ThrowsAny<ArgumentException>(() => DifficultManager.randomPos(2, 7, 8));
        var list = Enumerable.Range(0, 20).ToList();
        // Shuffle reorders in place and returns the same list.
        Assert.Same(list, list.Shuffle());
        Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(i => i));
    }

    [Fact]
    public void LevelsPastTheLastReuseALevel()
    {
        // Called before the reflection read so that NormalLevel is loaded. Indexes past the end
        // must reuse one level's own Obstacles list.
        DifficultManager.getDifLevel(0);
        var config = (LevelConfig)typeof(DifficultManager).GetField("NormalLevel", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        var levels = config.Levels;
        Assert.NotEmpty(levels);
        for (int i = 0; i < levels.Count; i++)
        {
            Assert.Same(levels[i].Obstacles, DifficultManager.getDifLevel(i));
        }
        for (int i = 0; i < 50; i++)
        {
            var got = DifficultManager.getDifLevel(levels.Count + i);
            Assert.Contains(levels, l => ReferenceEquals(l.Obstacles, got));
        }
    }

    static int Count<T>() where T : Component => Engine.Active().Count(g => g.GetComponent<T>() != null);

    /// <summary>
    /// A spawn can fail by chance, so AddEnemy is retried until dontSpawn is set, up to 500 times.
    /// </summary>
    static void SpawnAt(int point)
    {
        for (int i = 0; i < 500 && !DifficultEndlessManager.dontSpawn; i++)
        {
            DifficultEndlessManager.AddEnemy(point);
        }
        Assert.True(DifficultEndlessManager.dontSpawn);
    }

    [Fact]
    public void EndlessTiersSpawnTheirEnemyAndSkipTheNextCall()
    {
        StartAt(3);
        Run("click Endless");
        Assert.True(SCR_Gameplay.isEndless);
        Assert.Equal(10, Game.walls.Count);
        int flycams = Count<FlycamBot>(), bots = Count<ExploredBot>();
        // Points 0 to 3 each add one flycam and point 4 adds one bot. The call right after a spawn
        // only clears dontSpawn.
        for (int point = 0; point <= 3; point++)
        {
            DifficultEndlessManager.dontSpawn = false;
            SpawnAt(point);
            Assert.Equal(++flycams, Count<FlycamBot>());
        }
        Assert.Equal(bots, Count<ExploredBot>());
        DifficultEndlessManager.dontSpawn = false;
        SpawnAt(4);
        Assert.Equal(bots + 1, Count<ExploredBot>());
        Assert.Equal(flycams, Count<FlycamBot>());
        DifficultEndlessManager.AddEnemy(4);
        Assert.False(DifficultEndlessManager.dontSpawn);
        Assert.Equal(bots + 1, Count<ExploredBot>());
        Assert.Null(DifficultEndlessManager.GetDifData(7));
    }

    [Fact]
    public void FinishWidthNarrowsBetweenLevelsFiveAndFifteen()
    {
        // Width falls linearly from 18 at level 5 to 9.17 at level 15: 18 − 8.83 × 5/10 = 13.585
        // at level 10. x shifts right by half the extra width, so 18 gives 5.415.
        var cases = new Dictionary<int, float> { { 4, 18 }, { 5, 18 }, { 10, 13.585f }, { 15, 9.17f }, { 20, 9.17f } };
        foreach (var (level, width) in cases)
        {
            var finish = UnityEngine.Object.Instantiate(Game.PFB_FINISH_POINT);
            var sprite = finish.GetComponent<SpriteRenderer>();
            float gap = sprite.size.x - finish.GetComponent<BoxCollider2D>().size.x;
            finish.GetComponent<FinishPos>().initSize(level, new Vector3(1, 2, 0));
            Assert.Equal(width, sprite.size.x, 4);
            Assert.Equal(width - gap, finish.GetComponent<BoxCollider2D>().size.x, 4);
            Assert.Equal(1 + (width - 9.17f) / 2, finish.transform.position.x, 4);
            Assert.Equal(2, finish.transform.position.y);
            var slowPos = finish.transform.Find("SlowPos").position;
            Assert.Equal((2f, 0f), (slowPos.y, slowPos.z));
        }
    }

    [Fact]
    public void HexStringsBecomeColors()
    {
        // Case does not matter. An eighth-digit pair sets alpha, so 40 gives 64/255, and four
        // digits throw.
        var orange = StoryBase.ConvertHexStringToColor("FF8000");
        Assert.Equal(new[] { 1, 128 / 255f, 0, 1 }, new[] { orange.r, orange.g, orange.b, orange.a });
        var lower = StoryBase.ConvertHexStringToColor("ff8000");
        Assert.Equal(new[] { 1, 128 / 255f, 0, 1 }, new[] { lower.r, lower.g, lower.b, lower.a });
        Assert.Equal(64 / 255f, StoryBase.ConvertHexStringToColor("FF800040").a);
        Assert.Throws<ArgumentOutOfRangeException>(() => StoryBase.ConvertHexStringToColor("FF80"));
    }

    /// <summary>
    /// Every state except REPLAY must leave an end state unchanged, and REPLAY must lead to READY.
    /// </summary>
    static void OnlyReplayLeaves(GameState end)
    {
        Assert.Equal(end, Game.state);
        foreach (var s in Enum.GetValues<GameState>().Where(s => s != GameState.REPLAY))
        {
            Game.SwitchState(s);
            Assert.Equal(end, Game.state);
        }
        Game.SwitchState(GameState.REPLAY);
        Assert.Equal(GameState.READY, Game.state);
    }

    [Fact]
    public void EndStatesOnlyAcceptReplay()
    {
        StartAt(3);
        Run("click Play", "press", "release", "touch Wall(Clone)");
        OnlyReplayLeaves(GameState.GAME_OVER);
        int plays = SCR_Gameplay.playCount;
        // Switching to READY while already in READY must not count another play.
        Game.SwitchState(GameState.READY);
        Assert.Equal(plays, SCR_Gameplay.playCount);
        Run("press", "release");
        Assert.Equal(GameState.PLAY, Game.state);
        Run("touch Finish(Clone)");
        OnlyReplayLeaves(GameState.LEVEL_CLEARED);
    }
}

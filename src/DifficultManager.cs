/*
 * Supplies per-level obstacle lists from a level table embedded as a compressed string, which is
 * decompressed and parsed from JSON into a static LevelConfig on first use. getDifLevel loads that
 * table lazily and picks an entry by level, while randomPos and the Shuffle extension choose
 * distinct random indexes from a range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DifficultManager
{
    private static Dictionary<int, List<string>> dicObstacle =
            new Dictionary<int, List<string>>()
            {
                { 5, new List<string>()
                    {
                        "enemy/FlycamEnemy"
                    }
                },
                { 10, new List<string>()
                    {
                        "enemy/ExplosionBot"
                    }
                },
                { 15, new List<string>()
                    {
                        "enemy/FlycamEnemy",
                        "enemy/ExplosionBot"
                    }
                },
            };
    /// <summary>
    /// Stays null until refreshDifLevel runs; getDifLevel checks it so the table is parsed once and
    /// then reused.
    /// </summary>
    private static LevelConfig NormalLevel;
    public static void refreshDifLevel()
    {
        // Decompressed by CompressUtility.DecompressString, and the resulting text is read as JSON
        // shaped like LevelConfig.
        string strData = "QlpoOTFBWSZTWU77DJkBVrgfgBAF//AXJsguPyfdamAUPAAAAAAAAAAPn3tthI2xTt13N13N1nd3K7dY1EoQ2dOqg7cnPgYA00NGjEZANABoYIqKbY1KqAAA0AAADVP0aBSQAAAAAAJPVVJM8kiZDBGmAJoaaDBSpUqfsP9UqRlP1AEADACegUlVJmzUqjQNGjIPSDTR6n6TSf7vszFCkqFMFgRExkUTIYgpsYMxMzKYUGSiQgkoYGTMWSgsgKBQZFApEMmZiZgKLBDSBAiYxNBMxBAgyAYEyBkUJGUkMZiiKWCYJGUgkUmiEapTBGIhFCQoSJYZKIyaURESGkUzRpgJmQpmxZpJlJjRomZGwiKYyYYUZCTJGQgEKAxmybMSYTCRGGIZmUmECSWYokwDE0pQwaSyCIZibBpigzSIxKAyiGIqRixkZMGlEm0KUIaJGmGyMEQ0aLMCmUDGEooBpDMjUhkIkwUEyCiAxTBJIaVFGlCgGTTJIJIgyRKZFJsbEESaICCSYGmiUmZNAikoyMmZmKCJKRYRCWahNJIRFCAwRKEkikZTKIYkkNESZJMSMWFMszNDLJEwgksUJCZZJJmYxCJJASkKGmaGlJEQFGAMESCGSCCgmYJosMIyRSUZJMNhGTRFJgQgyZBJBBMshoow0JMhAowkJTMQshsJJJIqCEmaCZTJMDLAZQmWNKECJISGADIxFMBMYNJIBoUmURLEJJKbJAIwmQzAGMAYRgUkGCaiEQwiYiLKRFEooUCaQSJTEpsDSggiymUQxlIZkmwMmkUxIDSxiklDFCENRABDSkMUNCyREoIGSEomYQYikIJskSIZFKRJSIMaSE0IQ0YIRoIZmTNkiQREAwEkwsKGCVJhTUWYaEJjMMwaGmUmaBANBLIqaJoIURlQhmhCZQwWEzM0sMkSoJlBSNNEpDCSGwzBjGEjCIFSlDIpjEpBgUwjKTEGmBEhkSQjYKIJSomRA0IDa22tm195IVe/xfkUpMwko9BF19CQqxIVb1NUL6ZIVfH29xIVfD5vbtKhV7envJAVykAHxXSHgnwrBx8QQ+J0/H8ljV8OorqU6Q6S6qdE+wOLscmWmXrVWOMZvMDzReaTygMEbQLRtTfnN4Suet5d63k1XRAHUaUYaBsFMlooymkGWhWmlqaTZVMrRWZUbFGqa2FYmg1aWmhk0NymL1T2XRydeXnz0uitSwG1SwWwGwSKERgkQiwIMYUFAUIULQJQBQBFb5L3ft323fPX269fL2TKrTQNTLJjKNDGhhqVq1K1ZMWrRsmajSZi24PSPI7HivK89N2djtO12naOpYsWpowxjGEoooKAoCloeVVb9TJJrWScXqFZYlqxaNGjNGtGxqMNLbTKNWlWWlhi21Zo1thtGJmLdtd3k8nfR5vPnnh54eRhGOMWMIetm4zm+al+q3eEznne1pTTUm2NTVkbasYZtjY2MWWowyjWiaaCy1NlLKaKKWpZtHfqICbShLDAhyUjSBShQNC8FwtHUtLqOJXVOjodLpdup0dGImIGI4IYLYNg2j1YKav1rc9fHPPfN6+Oevl/D1uIZahlhY1WraU01BLZZbDZrY1sGtNm2mlKaGNBptJVHTokE8F6vtJa4vXtILSi0KFCjvK7h7lPEZWGatWt7uro68qQxRcBXAExFsVsW0TtV3e/OSs89+vHj4efB4SxqWaplibbWWqFJiWzTWUqmbbLKsVoZTKhpIysmscbXfUelfB6nQmJ07QlI0gUiUA0KVDKYsMWGWrZvDwvBeIeBSwS0S0TK3N565RrITPV+vA6qaDWqErZlUJpmpRMVlNYtpTbMtpNaCplhkM0Zlbe0vI+Eew810ujlzz48PB3O53HeMtLJk0ZY1rd+93u6UBQ0up6qjnlbu735mTfQTRpHWtaAUqg1JUkkak1g1GtBqi2k1GwmjaNp17LpVPDoW4kennnh4eRjCMSBEk3qO+eudO3u7rt7OvXnnr39qq6NoK1GsaDQTaLZDaTabE9K9k+E5TzDihTaYy0C0SwShClKBpDqnRdVkzOg6XTp068w8l5p4p4AtGxbEz15fJW+bzO6zs533URVFf6BCrSQq9wir+RIVekUKvh9m3pUL5EhV9vyOxF+Hy2+6+38Y+5VNgXCQq5UL5BFX4PkSFX4VC/wEVelQve9iQq/M9H0fmSFXw9SJKfWSFXr+X0qF+v0EhV/IkKsSFXw/IkKvg/Agq9qhdEFXf9Air+YRV6ESU+JBV0/YkKvmEVepIVfAgq+v9hBV85BV9R9HPiQVfSSFXIi69SCr/9QuSCr2qF16HaSFXvfUQVf5Ikp2EVfeJPjolVhTUItks2aopbVE0UyQzUVNoq2N8d6KF9340/8nu2p7+9fNXvGz3Hu+aU4nFbnJzjMmjFo1plarRjTJk1ZzmTVprnJrU1abnFucsaaas0ZY03Oc4x2o1Y03OXra0y2esRzVsa0722N6sYkYkeQhGy7bu7vMzCuRGkFiHEr2Zs1vWHrJd5mzNsd+JPYl4zVrXNuqOiOja2XTonVauELIXFc81ubVchYNcwtziOKuW1sttqcnau0u42jZu/TXfdOxdw22O9nHFcq4jZa3OYtJhcca442LE1c4OcObW21xyOI4W2ycmxxyORqs5y5y3NTVZc5LHORsli02Gy722bOXC4uQ5stpy5QYYsWc5qwxaOcbnNTMMmZNNGjnGsatTc4NzjMtGjWGrVlzjOcs01Yay7BrLLHqssY1ZepVzltWNM7GWWtPXc5bWzsa1mMZrZiEIQkmZdIlAoVo1xA4quGjRxHsK9tmZ1vBeIXizTp1LpS8IhA3G42uKtcWLBri4tXFauKQ1FwXG1xttwUG3GOebbml3NrYu22znA5U5mlsuDsu0u7bNbJ3s22OpdQ6q6bTjnkvKvMnlbK0sryuObS1Gq45Nc4ayZM5yWmtK+Khd+3nXU2WbEHBJdmEJyUwLF7h4zTUE5gy80a3WTL4aiQlFFMHUNmEAnRldPgxxByWgB8SKmg6oKpRVM0u8yaerwEhpmnxrsw4x4USC4VXhNtoGaYWxU+wf4u5IpwoSCd9hkyA==";
        NormalLevel = JsonUtility.FromJson<LevelConfig>(CompressUtility.DecompressString(strData));
    }
    public static List<DifInfo> getDifLevel(int level)
    {
        if (NormalLevel == null)
        {
            refreshDifLevel();
        }
        // Levels past the table's end do not fail: with 20 entries, level 25 takes the else branch
        // and Random.Range(0, 20) picks an index from 0 to 19, because the int overload excludes
        // its upper bound.
        if(level < NormalLevel.Levels.Count)
        {
            return NormalLevel.Levels[level].Obstacles;
        }
        else
        {
            return NormalLevel.Levels[UnityEngine.Random.Range(0, NormalLevel.Levels.Count)].Obstacles;
        }
    }
    public static List<DifInfo> getDifEndless(int poin)
    {
        
        // Ignores its argument and returns a new empty list on every call.
        return new List<DifInfo>();
    }
    public static List<int> randomPos(int startPos, int number, int maxIndex)
    {
        List<int> indexList = new List<int>();
        // Collects each index from startPos to maxIndex - 1, so the list holds maxIndex - startPos
        // entries and is empty when startPos >= maxIndex.
        for (int i = startPos; i < maxIndex; i++)
        {
            indexList.Add(i);
        }
        indexList = indexList.Shuffle();
        // Keeps only the first number shuffled entries. With startPos 2, number 3 and maxIndex 8,
        // the six indexes 2..7 are shuffled and those from position 3 on are removed, leaving
        // three distinct random indexes. A number above maxIndex - startPos gives a negative
        // count, which RemoveRange rejects with an exception.
        indexList.RemoveRange(number, maxIndex - number - startPos);
        return indexList;
    }
    public static List<T> Shuffle<T>(this List<T> list)
    {
        System.Random _random = new System.Random();

        int n = list.Count;
        // Fisher–Yates shuffle in place: each pass swaps position n with a random k from 0 to n,
        // since Next(n + 1) excludes n + 1. The returned list is the same object that was passed
        // in.
        while (n > 1)
        {
            n--;
            int k = _random.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
        return list;
    }
}

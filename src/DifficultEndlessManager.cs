using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class DifficultEndlessManager
{
    /// <summary>
    /// Set after a spawn so the next call skips, so two calls in a row never both spawn.
    /// </summary>
    public static bool dontSpawn = false;

    public static string flycam = "enemy/FlycamEnemy";
    public static string explosionBot = "enemy/ExplosionBot";
    public static List<DifData> record = new List<DifData>()
    {
        new DifData
        {
            currentScore = 5,
            rateAppear = 0.1f,
            typeEnemy = new List<string>(){flycam} // danh sách enemy xuất hiện ở mức score này
        },
            new DifData
        {
            currentScore = 10,
            rateAppear = 0.25f,
            typeEnemy = new List<string>(){explosionBot} // danh sách enemy xuất hiện ở mức score này
        },
        new DifData
        {
            currentScore = 15,
            rateAppear = 0.35f,
            typeEnemy = new List<string>(){flycam, explosionBot} // danh sách enemy xuất hiện ở mức score này
        },
        new DifData
        {
            currentScore = 20,
            rateAppear = 0.4f,
            typeEnemy = new List<string>(){explosionBot, flycam} // danh sách enemy xuất hiện ở mức score này
        },
        new DifData
        {
            currentScore = 30,
            rateAppear = 0.7f,
            typeEnemy = new List<string>(){flycam, explosionBot} // danh sách enemy xuất hiện ở mức score này
        }
    };


    public static DifData GetDifData(int point)
    {
        // Exact match only; a score not in record returns null and nothing spawns.
        return record.Where(data => data.currentScore == point).FirstOrDefault();
    }



    /// <summary>
    /// Hàm này được gọi để kiểm tra có add Enemy vào Scene hay không
    /// </summary>
    public static void AddEnemy(int point)
    {
        if (dontSpawn)
        {
            dontSpawn = false;
            return;
        }

        // Rounds point+6 down to a multiple of 5: point 3 gives 9-4=5, point 4 gives 10-0=10, so a
        // tier starts one point early.
        int calIncreaseScore = (point + 1 + 5) % 5;

        int realScoreIncrease = (point + 1 + 5) - calIncreaseScore;

        // Caps at 30 so every higher score uses the last tier.
        if (realScoreIncrease >= 30)
            realScoreIncrease = 30;

        DifData dif = GetDifData(realScoreIncrease);
        if (dif != null)
        {
            // rateAppear is the chance per call, e.g. 0.25 at tier 10.
            if (Random.value < dif.rateAppear)
            {
                // Enemy type is chosen uniformly from the tier's list; the path must be a key in
                // dicPools.
                GameObject enemy = PoolManager.dicPools[dif.typeEnemy[Random.Range(0, dif.typeEnemy.Count)]].GetObjectInstance().gameObject;
                if(!dontSpawn)
                {
                    EnemyBase enemyBase = enemy.GetComponent<EnemyBase>();
                    enemyBase.OnStart(null, 9, "");
                    dontSpawn = true;
                }
            }
        }
    }

    public static void CreateEnemyBeforeLv10(int index)
    {
        if (dontSpawn)
        {
            dontSpawn = false;
            return;
        }
        // Always uses the score 5 tier; index is only passed on to OnStart.
        DifData dif = GetDifData(5);
        if (dif != null)
        {
            if (Random.value < dif.rateAppear)
            {
                GameObject enemy = PoolManager.dicPools[dif.typeEnemy[Random.Range(0, dif.typeEnemy.Count)]].GetObjectInstance().gameObject;
                if (!dontSpawn)
                {
                    EnemyBase enemyBase = enemy.GetComponent<EnemyBase>();
                    enemyBase.OnStart(null, index, "");
                    dontSpawn = true;
                }
            }
        }
    }
}
[System.Serializable]
public class DifData
{
    public int currentScore;
    public float rateAppear;
    public List<string> typeEnemy;
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level bar with its fill and level number in a story level, the score in endless mode.
/// </summary>
public class SCR_ProgressBar : MonoBehaviour
{
    public GameObject levelBar;
    public Transform fill;
    public Text txtLevel;
    public Text txtScore;

    public void SetProgress(float progress)
    {
        fill.localScale = new Vector3(Mathf.Lerp(0, 1, progress), 1, 1);
    }

    public void SetLevel(int level)
    {
        // Shown as the end screen shows the same level: the two tutorial levels are 01 and 02.
        txtLevel.text = (level + 1).ToString("D2");
    }

    public void setProcessBar(bool isEndless)
    {
        levelBar.SetActive(!isEndless);
        txtScore.gameObject.SetActive(isEndless);
    }

    void Update()
    {
        if (txtScore.gameObject.activeSelf)
        {
            txtScore.text = SCR_Gameplay.instance.currentEndlessPoint.ToString();
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

public class SCR_Tutorial : MonoBehaviour
{
    public List<GameObject> steps;
    private int currentStep;

    public void Show(int step)
    {
        currentStep = step;
        for (int i = 0; i < steps.Count; i++)
        {
            steps[i].SetActive(i == step);
        }
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves a tutorial that is showing on to a later step.
    /// </summary>
    public void updateIntroStep(int step)
    {
        if (gameObject.activeSelf && step > currentStep)
        {
            Show(step);
        }
    }
}

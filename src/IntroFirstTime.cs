/*
 * Shows the first-time intro objects on Awake and, on every left click after that, hides the first
 * one and tells the gameplay tutorial to go to intro step 1; instance points to the last copy that
 * woke.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class IntroFirstTime : MonoBehaviour
{
    public static IntroFirstTime instance;
    [SerializeField]
    List<GameObject> firstIntro;


    private bool isInited;

    private void Awake()
    {
        instance = this;
        initIntro();
    }

    public void initIntro()
    {
        for (int i = 0; i < firstIntro.Count; i++)
        {
            firstIntro[i].gameObject.SetActive(true);
        }
        isInited = true;
    }

    void Update()
    {
        if (isInited && Input.GetMouseButtonDown(0))
        {
            firstIntro[0].gameObject.SetActive(false);
            SCR_Gameplay.instance.scrTutorial.updateIntroStep(1);
        }
    }
}

/*
 * Runs a short dialogue sequence over gameplay. The static checkStory method picks a story prefab
 * from the current level, records in PlayerPrefs that it has been shown, places it beside the
 * progress bar and starts it. Each step grows the speaker's panel, shrinks the listener's,
 * optionally plays an armature animation, writes the step's text, and after a half-second delay
 * shows the continue button wired to the next step. After the last step, EndStory clears the
 * shared flag, spawns the ReadyStory prefab and destroys the story object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DragonBones;

[System.Serializable]
public class CharacterStory
{
    public Transform talker;
    public Transform listener;
    public List<string> lstStory;
    public UnityArmatureComponent animator;
    public string animString = "";
}

public class StoryBase : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every story; it is true from StartStory until EndStory.
    /// </summary>
    public static bool StoryShowing;
    public Button btnContinue;
    public List<CharacterStory> story;
    /// <summary>
    /// Index of the next entry in story to show; it starts at 0 and only increases.
    /// </summary>
    int curStoryStep;
    /// <summary>
    /// Created on first need when a step has no talker, then reused by later steps and as the
    /// fallback panel to shrink.
    /// </summary>
    Transform CharacterTalker;

    public static void checkStory(int level)
    {
        GameObject goCheck = null;
        // Triggers are relative to index 2 of the unlock config: with storyLv 12, level 10 opens
        // level5 and level 20 opens level10. The level == 1 test runs first, so with storyLv 3
        // level 1 can only open level2.
        int storyLv = SCR_Gameplay.instance.GetUnlockSkinConfig()[2];
        if (level == 1)
        {
            if (!PlayerPrefs.HasKey("level2"))
            {
                goCheck = Resources.Load("stories/level2") as GameObject;
                // Only the presence of the key is checked, so each story plays at most once for as
                // long as PlayerPrefs keeps the key.
                PlayerPrefs.SetString("level2", "a");
            }
        }
        else
        if (level == storyLv - 2)
        {
            if (PlayerPrefs.HasKey("level5")==false)
            {
                goCheck = Resources.Load("stories/level5") as GameObject;
                PlayerPrefs.SetString("level5", "a");
            }
        }
        else
        if (level == storyLv + 10-2)
        {
            if (PlayerPrefs.HasKey("level10") == false)
            {
                goCheck = Resources.Load("stories/level10") as GameObject;
                PlayerPrefs.SetString("level10", "a");
            }
        }
        if (goCheck != null)
        {
            GameObject go = Instantiate(goCheck, SCR_Gameplay.instance.scrProgressBar.transform.parent);
            go.GetComponent<StoryBase>().StartStory();
        }

    }

    public virtual void StartStory()
    {
        StoryShowing = true;
        NextStep();
    }

    void deactiveTalker(Transform talker)
    {
        talker.DOScale(Vector2.zero, 0.25f).SetEase(Ease.InBack);
    }
    void activeTalker(Transform talker)
    {
        talker.DOScale(1, 0.25f).SetEase(Ease.OutBack);
    }
    void findTalkerText(Transform talker, out Text txtTalkerText)
    {
        txtTalkerText = talker.GetComponentInChildren<Text>();
    }
    void typeString(Transform talker, string strWannaType)
    {
        if (talker == null)
        {
            if (CharacterTalker == null)
            {
                // The hero panel sits under the player at its origin, scaled to 0.018, and its
                // first child is what grows and shrinks.
                CharacterTalker = Instantiate(Resources.Load("stories/HeroStory") as GameObject, SCR_Gameplay.instance.player.transform).transform ;
                CharacterTalker.transform.localPosition = Vector2.zero;
                CharacterTalker.localScale = Vector2.one * 0.018f;
                CharacterTalker = CharacterTalker.GetChild(0);
            }
            talker = CharacterTalker;
        }
        // Hides the button and drops its listeners so a step cannot be skipped while the panel
        // animates in; typeSentence wires it again.
        btnContinue.onClick.RemoveAllListeners();
        btnContinue.gameObject.SetActive(false);
        Text txtStory;
        findTalkerText(talker, out txtStory);

        txtStory.text = strWannaType;
        // Starts at zero so the scale-up in typeSentence makes the panel pop in.
        talker.localScale = Vector2.zero;
        StartCoroutine(typeSentence(talker));

    }
    protected IEnumerator typeSentence(Transform talkPanel)
    {
        yield return new WaitForSeconds(0.5f);

        talkPanel.DOScale(Vector2.one, 0.25f).SetEase(Ease.OutBack);
        btnContinue.onClick.AddListener(NextStep);
        btnContinue.gameObject.SetActive(true);

    }
    void NextStep()
    {
        btnContinue.gameObject.SetActive(false);
        btnContinue.onClick.RemoveAllListeners();
        // An empty story list goes straight to EndStory.
        if (curStoryStep < story.Count)
        {
            CharacterStory stt = story[curStoryStep];
            curStoryStep++;
            if (stt.talker != null)
            {
                activeTalker(stt.talker);
            }

            if (stt.listener != null)
            {
                deactiveTalker(stt.listener);
            }
            else if (CharacterTalker != null)
            {
                deactiveTalker(CharacterTalker);
            }
            if (stt.animator != null)
            {
                stt.animator.animation.Play(stt.animString, -1);
            }

            // Only the first string of lstStory is shown for a step, so an empty list throws here.
            typeString(stt.talker, stt.lstStory[0]);

        }
        else
        {
            EndStory();
        }
    }
    public virtual void EndStory()
    {
        StoryShowing = false;
        // The ReadyStory prefab goes under the same parent as the story, before this object is
        // destroyed.
        Instantiate(Resources.Load("ReadyStory") as GameObject, SCR_Gameplay.instance.scrProgressBar.transform.parent);
        Destroy(this.gameObject);
    }
    /// <summary>
    /// Expects at least six hex digits with no leading '#': "FF8000" gives red 1, green 128/255 ≈
    /// 0.502, blue 0. Eight digits add alpha, other lengths stay opaque, and fewer than six throw
    /// from Substring.
    /// </summary>
    public static Color ConvertHexStringToColor(string hexString)
    {
        hexString = hexString.ToUpper();

        float red = Convert.ToInt32(hexString.Substring(0, 2), 16) / 255.0f;
        float green = Convert.ToInt32(hexString.Substring(2, 2), 16) / 255.0f;
        float blue = Convert.ToInt32(hexString.Substring(4, 2), 16) / 255.0f;

        if (hexString.Length == 8) // if it is rgba string
        {
            return new Color(red, green, blue, Convert.ToInt32(hexString.Substring(6, 2), 16) / 255.0f);
        }

        return new Color(red, green, blue); // default to opaque
    }
}

/*
 * While the game is in PLAY and the player's distance joint is disabled, asks the gameplay
 * singleton for the next anchor each frame and marks it as the next grab. Also keeps a list of
 * registered anchors.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnchorController : Singleton<AnchorController>
{
    public List<Anchor> anchorList;
    public GameObject currentAnchor;
    public Anchor nextAnchor;

    void Start()
    {
    }

    void Update()
    {
        if (SCR_Gameplay.instance.state != GameState.PLAY)
            return;

        if (!Singleton<SCR_Player>.Instance.distanceJoint2D.enabled)
        {
            nextAnchor = SCR_Gameplay.instance.GetNextAnchor().GetComponent<Anchor>();
            // The state check keeps NextGrab from being re-run, and the sprite re-set, on every
            // frame.
            if (nextAnchor.state != AnchorState.NextGrab)
                nextAnchor.NextGrab();
        }
    }

    public void AddToAnchorList(Anchor anchor)
    {
        // The Contains guard keeps each anchor in the list at most once.
        if (!anchorList.Contains(anchor))
            anchorList.Add(anchor);
    }

    public void RemoveToAnchorList(Anchor anchor)
    {
        if (anchorList.Contains(anchor))
            anchorList.Remove(anchor);
    }

    void CheckAchor()
    {
        foreach (Anchor anchor in anchorList)
        {
            float anchorX = anchor.transform.position.x;
            float playerX = Singleton<SCR_Player>.Instance.transform.position.x;
        }
    }
}

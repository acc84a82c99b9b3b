/*
 * Shows a character by cloning the given armature's GameObject into the container.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class UnlockedNewSkin : MonoBehaviour
{
    [SerializeField] Transform container;
    public void Setup(UnityArmatureComponent character)
    {
        Instantiate(character, container.transform);
    }
}

/*
 * Applies the serialized sorting layer name and order to the assigned renderer once at start.
 */
using UnityEngine;

public class SetMeshRendererSortingLayer : MonoBehaviour
{
    [SerializeField]
    private Renderer renderer = null;

    [SerializeField]
    private string sortingLayerName;
    [SerializeField]
    private int sortingOrder = 0;

    public void Start()
    {
        renderer.sortingLayerName = sortingLayerName;
        renderer.sortingOrder = sortingOrder;
    }
}

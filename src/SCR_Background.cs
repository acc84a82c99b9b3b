using UnityEngine;

public class SCR_Background : MonoBehaviour
{
    /// <summary>
    /// The share of the camera's move this layer follows: 1 keeps it with the camera, 0 in place.
    /// </summary>
    public float rate;

    public void Move(float dx)
    {
        transform.position += new Vector3(dx * rate, 0, 0);
    }
}

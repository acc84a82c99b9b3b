using UnityEngine;

public class AutomaticRotation : MonoBehaviour
{
    /// <summary>
    /// The value is in degrees per second and is subtracted, so positive z turns clockwise.
    /// </summary>
    public Vector3 AngleAndSpeed = new Vector3(0, 0, 300);

    // Update is called once per frame
    void Update()
    {
        transform.localEulerAngles -= AngleAndSpeed * Time.deltaTime;
    }
}

/*
 * Sets the FlycamGuide PlayerPrefs key to 1 when a Player-tagged collider enters.
 */
using UnityEngine;

public class BeatFlycamGuide : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            PlayerPrefs.SetInt("FlycamGuide", 1);
        }
    }
}

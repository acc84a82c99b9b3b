/*
 * Keeps one shared instance per component type T: the getter finds an existing T in the scene or
 * adds one to a new GameObject, and Awake registers the first copy it sees.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Singleton<T> : MonoBehaviour where T : Component
{
    private static T instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {

                    var newInstance = new GameObject("Controller");
                    instance = newInstance.AddComponent<T>();
                }
            }
            return instance;
        }
    }
    void Awake()
    {
        if (instance == null)
        {
            instance = this as T;

            return;

        }
        if (instance != this)
        {
            // Removes the whole GameObject, not just this component, so any other components on a
            // later duplicate go with it.
            Destroy(gameObject);

        }


    }
}

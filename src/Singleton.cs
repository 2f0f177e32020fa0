/*
 * Instance returns the cached T; failing that, it searches the scene, and failing that, it creates
 * a "Controller" GameObject with T added.
 */
using UnityEngine;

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
                    var go = new GameObject("Controller");
                    instance = go.AddComponent<T>();
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// Keeps the first instance alive across scene loads and destroys the whole GameObject of any
    /// later duplicate.
    /// </summary>
    protected void Awake()
    {
        DontDestroyOnLoad(gameObject);

        if (instance == null)
        {
            instance = this as T;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
}

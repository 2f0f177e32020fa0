/*
 * Keeps the first UI camera alive across scene loads; any later copy destroys its own GameObject
 * in Awake.
 */
using UnityEngine;

public class UICameraControl : MonoBehaviour
{
    //单例
    public static UICameraControl Instance;
    //场景创建时，设置不销毁UI摄像机
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

    }


}

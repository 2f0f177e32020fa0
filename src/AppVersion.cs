/*
 * Shows the application version in the assigned UI text on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppVersion : MonoBehaviour
{
    public Text txtVersion;
    
    void Awake()
    {
        txtVersion.text = Application.version;
    }
}

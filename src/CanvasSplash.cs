/*
 * Shows a splash picked by screen shape for four seconds on first load, then hides itself; the
 * shared AdController.isGameLoaded flag skips this later.
 */
using UnityEngine;

public class CanvasSplash : MonoBehaviour
{
    [SerializeField]
    private GameObject SecondSplash, iPhoneSplash, iPadSplash;
    private void Awake()
    {
        if(!AdController.isGameLoaded)
        {
            SetSplash();
            // Invoked by string name, so renaming LoadGame breaks the delay.
            Invoke("LoadGame", 4);
        }
        else
        {
            LoadGame();
        }
    }

    void LoadGame()
    {
        AdController.isGameLoaded = true;
        gameObject.SetActive(false);
    }

    void SetSplash()
    {
        var aspectRatio = (float)Screen.height / Screen.width;

        // Height over width below 1.5 picks the iPad art: 2048/1536 ≈ 1.33 gives iPad, 2532/1170 ≈
        // 2.16 gives iPhone.
        if(aspectRatio < 1.5f)
        {
            iPadSplash.SetActive(true);
            iPhoneSplash.SetActive(false);
        }

        else
        {
            iPhoneSplash.SetActive(true);
            iPadSplash.SetActive(false);
        }
        
        SecondSplash.SetActive(true);
    }
}

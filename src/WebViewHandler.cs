/*
 * Opens a URL through Application.OpenURL; in the Editor it only logs a message and returns.
 */
using UnityEngine;

public class WebViewHandler : Singleton<WebViewHandler>
{
    public void openURL(string url)
    {
        if (Application.isEditor)
        {
            string message = "WebViewHandler:: Cannot open WebView in Editor.";
            Debug.Log(message);
            return;
        }
        Application.OpenURL(url);
    }
}

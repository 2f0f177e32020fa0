/*
 * Only the "ViewWebsite" button opens m_url through WebViewHandler. In the Editor it logs a
 * message and returns before reaching the handler.
 */
using UnityEngine;

public class WebViewTestScene : MonoBehaviour
{
    // the url the WebView will launch
    public string m_url = "https://webview-demo.example/pages/sample";

    public void OnButtonClick(string buttonName)
    {
        if (buttonName == "ViewWebsite")
        {
            if (Application.isEditor)
            {
                string message = "WebViewTestScene:: Cannot view WebView in Editor.";
                Debug.Log(message);
                return;
            }

            WebViewHandler.Instance.openURL(m_url);

        }

    }
}

/*
 * On click, opens the trimmed text of the button's first child Text as a URL. It does nothing if
 * there is no child or the child lacks a Text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class URLButton : MonoBehaviour
{
    private Button thisButton;

    private void Awake()
    {
        thisButton = GetComponent<Button>();
    }

    private void OnEnable()
    {
        thisButton.onClick.AddListener(() => {

            if (thisButton.transform.childCount > 0 && thisButton.transform.GetChild(0).GetComponent<Text>() != null)
            {
                Application.OpenURL(thisButton.transform.GetChild(0).GetComponent<Text>().text.Trim());
            }
        });
    }

    private void OnDisable()
    {
        // Prevents each OnEnable from adding another handler.
        thisButton.onClick.RemoveAllListeners();
    }
}

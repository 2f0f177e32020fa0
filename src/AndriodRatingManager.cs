/*
 * Shows a three-button review prompt. Each button hides the prompt, and No Thanks and Rate also
 * store AndroidReviewGiven as 1, with Rate first opening the store page. Listeners are added on
 * enable and all removed on disable, so showing the prompt again does not stack duplicate
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndriodRatingManager : MonoBehaviour
{
    [SerializeField] private Button Later;
    [SerializeField] private Button NoThanks;
    [SerializeField] private Button Rate;

    private void OnEnable()
    {
        Later.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
        NoThanks.onClick.AddListener(() =>
        {
             PlayerPrefs.SetInt("AndroidReviewGiven", 1);
            gameObject.SetActive(false);
        });
        Rate.onClick.AddListener(() =>
        {
            PlayerPrefs.SetInt("AndroidReviewGiven", 1);

            Application.OpenURL("market://details?id=com.custom.pickmeup");

            gameObject.SetActive(false);
        });
    }

    private void OnDisable()
    {
        Later.onClick.RemoveAllListeners();
        NoThanks.onClick.RemoveAllListeners();
        Rate.onClick.RemoveAllListeners();
    }
}

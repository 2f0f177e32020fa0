/*
 * Counts a Text label up from currentValue to endValue once no interstitial ad is showing, and
 * plays the MoneyCollect sound on the first such frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CashAnimation : MonoBehaviour
{
    public int currentValue;
    public int endValue;
    
    void Update()
    {
        if (!AdController.Instance.showingInterestitial)
        {
            if (!soundPlayed)
            {
                AudioManager.Instance.playSFX("MoneyCollect", 0.5f);
                soundPlayed = true;
            }
            scoreAnimation();
        }
        
    }
    private bool soundPlayed;
    public void scoreAnimation()
    {

        /**
         * difference between presentScore and newScore
         */
        float offset = 7.5f * (endValue - currentValue);

        /**
         * The point of the code below, became more and more slowdown score animation roughly.
         */
        float step = Time.deltaTime * offset;
        // Each frame adds 7.5 × the remaining amount × deltaTime, at least 1, so the count slows
        // near the end; with 400 left at 1/60 s, it adds 50. Truncating to int and the clamp below
        // make sure it stops exactly at endValue.
        if (step <= 1f)
        {
            step = 1f;
        }
        if (currentValue < endValue)
        {
            currentValue += (int)step;
        }
        if (currentValue >= endValue)
        {
            currentValue = endValue;
        }
        gameObject.GetComponent<Text>().text = "￥" + currentValue;
    }
}

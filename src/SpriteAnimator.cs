/*
 * Cycles a SpriteRenderer through a sprite array at a fixed rate while walking is requested. When
 * walking stops, it restores the sprite the renderer had at Start. A coroutine advances one frame
 * each time an accumulated deltaTime reaches 1/FPS.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteAnimator : MonoBehaviour
{
    public Sprite[] sprites = new Sprite[4];

    public float FPS = 6;

    bool PlayWalkAnimation = false;
    Sprite initialSprite;
    int currentSprite = 0;
    public float FPS_Counter = 0;
    public float calulated_FPS;
    SpriteRenderer sp ;

    bool set = false;
    void Start()
    {
        // Seconds per frame; the default FPS of 6 gives about 0.167 s.
        calulated_FPS = 1 / FPS;

        sp = GetComponent<SpriteRenderer>();
        initialSprite = sp.sprite;
        Debug.Log("0----------" + initialSprite.name);

    }


   public void PlayWalkingAnimation()
    {
        // The counter is primed to a full interval so the first frame shows at once. Because set
        // stays true until the coroutine ends, a repeated call while walking does not re-prime it.
        if (!set)
        {
            FPS_Counter = calulated_FPS;
            set = true;
        }
        PlayWalkAnimation = true;
        StopAllCoroutines();
        StartCoroutine(WalkAnimation());
      
    }
    /// <summary>
    /// Only clears the flag; the coroutine exits on its next frame and restores the sprite there.
    /// </summary>
    public void StopWalkingAnimation()
    {
        PlayWalkAnimation = false;
        
    }

    IEnumerator WalkAnimation()
    {


        while (PlayWalkAnimation)
        {
            FPS_Counter += Time.deltaTime;
            if (FPS_Counter >= calulated_FPS)
            {
                FPS_Counter = 0;
                if (PlayWalkAnimation)
                {
                    sp.sprite = sprites[currentSprite];
                    // currentSprite is never reset on stop, so the next walk resumes from where
                    // the last one left off.
                    currentSprite++;

                    if (currentSprite >= sprites.Length)
                    {
                        currentSprite = 0;
                    }
                }
    
            }
            yield return null;
        }


        sp.sprite = initialSprite;
        FPS_Counter = 0;
        set = false;
        yield break;

    }

}

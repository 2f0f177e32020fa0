/*
 * Handles a decorative sprite. If it is not set to vanish on contact, it is hidden at start. It
 * can bob endlessly along X or Y, with X taking precedence. When disableOnColllide is set and a
 * Car-tagged collider enters, it fades out and rescales over 0.5 s.
 */
using DG.Tweening;
using UnityEngine;

public class SpriteDisabler : MonoBehaviour
{
    public bool disableOnColllide,UpdownAnimationX,UpdownAnimationY;
    void Start()
    {
        if (!disableOnColllide)
        {
            GetComponent<SpriteRenderer>().enabled = false;
        }
        if (UpdownAnimationX)
        {
            Vector3 t = transform.localPosition;
            // The bob moves 0.3 units further from the parent origin on that axis and then yoyos
            // back, every 0.5 s.
            if (t.x<0)
            {
                transform.DOLocalMoveX( transform.localPosition.x-.3f, .5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Unset);
            }
            else
            {
                transform.DOLocalMoveX(transform.localPosition.x + .3f, .5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Unset);
            }
        }
        else if (UpdownAnimationY)
        {
            Vector3 t = transform.localPosition;
            if (t.y < 0)
            {
                transform.DOLocalMoveY(transform.localPosition.y - .3f, .5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Unset);
            }
            else
            {
                transform.DOLocalMoveY(transform.localPosition.y + .3f, .5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Unset);
            }

        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Car") && disableOnColllide)
        {
            GetComponent<SpriteRenderer>().DOFade(0, .5f);
            Vector3 t = transform.localScale;
            // Any scale.x below 1, including negative values, is rescaled so |x| becomes 0.5:
            // (0.4, 0.4) times 1.25 gives (0.5, 0.5), and -2 times 0.25 gives -0.5. Larger scales
            // grow by 1.6.
            if (t.x < 1)
            {
                transform.DOScale(.5f / Mathf.Abs(transform.localScale.x) * transform.localScale, .5f);
            }
            else
            {
                transform.DOScale(1.6f * transform.localScale, .5f);
            }
            
        }
    }
}

/*
 * Swaps this object's SpriteRenderer sprite for the assigned one.
 */
using UnityEngine;

public class SpriteChanger : MonoBehaviour
{
    public Sprite sprite;
    public void ChangeSprite()
    {
        GetComponent<SpriteRenderer>().sprite = sprite;
    }

}

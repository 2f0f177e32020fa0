/*
 * Shows one roadside location marker. setSpriteAndName swaps the marker sprite, clears the label
 * text, and sets the label's alignment and local offset from the textAllignMent chosen on the
 * component. setLoationName also clears the label text.
 */
using UnityEngine;
using TMPro;

public class LocationControl : MonoBehaviour
{
    public SpriteRenderer LocationIndiator;
    public TextMeshPro locationText;
    public TextAllignMent textAllignMent;
    public enum TextAllignMent
    {
        Left,Middle,Right
    }

    public void setSpriteAndName(Sprite sprite,string name)
    {
        Debug.Log("locationText------------"+name);
        LocationIndiator.sprite = sprite;
        locationText.text = "";

        // Each alignment has its own fixed local x (2.14, -0.3 or 0.9), so the label sits beside
        // the marker; y stays at -0.55.
        if(textAllignMent == TextAllignMent.Left)
        {
            locationText.alignment = TextAlignmentOptions.TopLeft;

            locationText.transform.localPosition = new Vector3(2.14f,-0.55f,0f);

            
        }
        else if(textAllignMent == TextAllignMent.Right)
        {
            locationText.alignment = TextAlignmentOptions.TopRight;
            locationText.transform.localPosition = new Vector3(-0.3f,-0.55f,0f);
        }
        else if(textAllignMent == TextAllignMent.Middle)
        {
            locationText.alignment = TextAlignmentOptions.Top;

            locationText.transform.localPosition = new Vector3(0.9f,-0.55f,0f);
 
       
        }
    }
    public void setLoationName(string name)
    {
      
        locationText.text = "";
    }
}

/*
 * Controls a start or finish marker whose first child carries a TextMesh. On Start the label is
 * swapped for a fixed replacement string. Every frame the text color follows FadeObject's sprite
 * color. When a Car enters, both sprites fade and the label shrinks.
 */
using DG.Tweening;
using UnityEngine;

public class StartLineControl : MonoBehaviour
{
	public float TimeToAnimate = .5f;
	public GameObject FadeObject;
	void Start()
	{
		string label = transform.GetChild(0).GetComponent<TextMesh>().text;
		if(label == "START")
		{
			transform.GetChild(0).GetComponent<TextMesh>().text = "开始";
		}
		else if(label=="FINISH")
		{
			transform.GetChild(0).GetComponent<TextMesh>().text = "结束";
		}
	}
	void Update()
	{
		// Copying the color makes the label fade together with FadeObject's tween.
		transform.GetChild(0).GetComponent<TextMesh>().color = FadeObject.GetComponent<SpriteRenderer>().color;
	}
	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.CompareTag("Car"))
		{
			Debug.Log("OnTriggerEnter2D--------" + transform.GetChild(0).GetComponent<TextMesh>().text);
			GetComponent<SpriteRenderer>().DOFade(0, TimeToAnimate);
			FadeObject.GetComponent<SpriteRenderer>().DOFade(0, TimeToAnimate);
			transform.GetChild(0).DOScale(.25f, TimeToAnimate);
		}
	}
}

using UnityEngine;

[ExecuteInEditMode]
public class TextBackground : MonoBehaviour {

	private RectTransform t;
	private RectTransform tp;
	// Use this for initialization
	void Start () {
		t = (RectTransform)transform;
		tp = (RectTransform)transform.parent;
	}
	
	// Update is called once per frame
	void Update () {
		// Keeps the parent's bottom edge 130 units below this element's height, so the background
		// grows with the text; runs every frame, also in the editor.
		float height = -(t.sizeDelta.y + 130) ;
		tp.offsetMin = new Vector2(tp.offsetMin.x, height);
	}
}

using UnityEngine;

public class VFX_PanUVs : MonoBehaviour {

	public float panY;
	public float panX;
	Renderer r;

	// Use this for initialization
	void Start () 
	{
		r = gameObject.GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Renderer.material gives this object its own material instance, so the scrolling does not
		// touch other objects sharing the material.
		Vector2 offset = r.material.GetTextureOffset ("_MainTex");
		r.material.SetTextureOffset ("_MainTex", new Vector2(offset.x + panX*Time.deltaTime, offset.y + panY*Time.deltaTime));
	}
}

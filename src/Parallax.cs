/*
 * Scrolls a texture's x offset by the camera's horizontal distance from offsetTransform, and moves
 * the object down as the camera rises above it. It writes to sharedMaterial, and OnDisable puts
 * back the saved offset and start position.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
	public float scrollSpeed;
	public Texture2D parallaxTexture;
	public Transform offsetTransform;

	private Vector2 savedOffset;
	private Vector3 startPos;
	private Renderer rend;
	private Transform cam;
	
	[SerializeField]
	private bool debug = false;

	void Start()
	{	
		cam = Camera.main.transform;
		rend = GetComponent<Renderer>();

		if (parallaxTexture)
			rend.material.mainTexture = parallaxTexture;

		savedOffset = rend.sharedMaterial.GetTextureOffset("_MainTex");
		startPos = transform.localPosition;

		if(debug)
			Debug.Log(transform.localPosition);
	}

	void Update()
    {
		// With scrollSpeed 0.01, a camera 100 units right of offsetTransform gives an x offset of
		// 1, and a camera 4 units above it gives y = -4 * 0.01 * 50 = -2.
		float x = (cam.position.x - offsetTransform.position.x) * scrollSpeed;
		float y = (-cam.position.y + offsetTransform.position.y) * scrollSpeed * 50;
		
		Vector2 offset = new Vector2(x, savedOffset.y);
			
		rend.sharedMaterial.SetTextureOffset("_MainTex", offset);

		// The position only changes while y is at or below the start height, so the object never
		// rises above where it began.
		if (y <= startPos.y)
			transform.localPosition = new Vector3(startPos.x, y, startPos.z);
    }

	void OnDisable()
	{
		if (rend)
        {
			rend.sharedMaterial.SetTextureOffset("_MainTex", savedOffset);
			transform.localPosition = startPos;
		}
	}
}

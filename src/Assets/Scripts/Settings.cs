/*
 * Acts as a clickable object that leads to the settings scene. While allowGoToSettings is true,
 * hovering shows cursorTexture, clicking loads scene index 1, and each frame the texture is set to
 * onTex or offTex to match the flag.
 */
using UnityEngine;

public class Settings : MonoBehaviour {
	
	public Texture2D cursorTexture;
	public Texture2D onTex;
	public Texture2D offTex;
	
	public bool allowGoToSettings;
	
	
	// Use this for initialization
	void Start () {
		allowGoToSettings = true;
	}
	
	// Update is called once per frame
	void Update () {
		setTexture();
	}
	
	void OnMouseEnter() {
		// The cursor change is skipped on Linux players, and OnMouseExit restores the default
		// cursor under the same condition.
		if (allowGoToSettings && Application.platform != RuntimePlatform.LinuxPlayer) {
			Cursor.SetCursor (cursorTexture, new Vector2 (5, 0), CursorMode.Auto);
		}
	}
	
	void OnMouseExit ()
	{
		if (allowGoToSettings && Application.platform != RuntimePlatform.LinuxPlayer) {
			Cursor.SetCursor (null, Vector2.zero, CursorMode.Auto);
		}
	}
	
	void OnMouseDown ()
	{
		if (allowGoToSettings) {
			Application.LoadLevel(1);
		}
	}
	
	void setTexture ()
	{
		if (allowGoToSettings) {
			renderer.material.mainTexture = onTex;
		} else {
			renderer.material.mainTexture = offTex;
		}
	}
	
}

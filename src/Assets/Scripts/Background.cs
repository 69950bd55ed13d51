using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Background : MonoBehaviour {
	
	private string backgroundImageURL = "https://launcher.example/launcher/background.jpg";

	void Awake () {
		//This should be attached to a logic object; if there's more than 1
		//destroy this object because we already have one elswehere
		if(GameObject.FindGameObjectsWithTag("Logic").Length > 1) {
			Destroy(gameObject);
		}
		//Keeps this object across scene loads
		DontDestroyOnLoad(this);
		StartCoroutine(GetImage());
	}
	
	IEnumerator GetImage() {
			WWW connection = new WWW(backgroundImageURL);
			yield return connection;
			if (connection.error != null) {
					print(connection.error);
					yield break;
			}
			renderer.material.mainTexture = connection.texture;
	}

}

/*
 * Downloads a banner image when the object wakes and applies it as its renderer's texture. It
 * swaps the mouse cursor while hovering, except on Linux players. On click it opens one of two
 * pages, chosen by reading a build-info file beside the data folder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class Banner : MonoBehaviour {

	public Texture2D cursorTexture;
	private string bannerImageURL = "https://launcher.example/launcher/banner.png";
	private string siteURL = "https://launcher.example/flyer.php";
	private string buyKSPURL = "https://launcher.example/store/index.php?p=22";

	void Awake () {
		StartCoroutine(GetImage());
	}
	
	/// <summary>
	/// If the download reports an error, the error is printed and the existing texture stays.
	/// </summary>
	IEnumerator GetImage() {
			WWW connection = new WWW(bannerImageURL);
			yield return connection;
			if (connection.error != null) {
					print(connection.error);
					yield break;
			}
			renderer.material.mainTexture = connection.texture;
	}

	void OnMouseEnter(){
		//No cursor change on linux
		if(Application.platform != RuntimePlatform.LinuxPlayer){
			// The hotspot (5,0) puts the click point five pixels right of the texture's top-left
			// corner.
			Cursor.SetCursor(cursorTexture, new Vector2(5,0), CursorMode.Auto);
		}
	}

	void OnMouseExit(){
		//No cursor change on linux
		if(Application.platform != RuntimePlatform.LinuxPlayer){
			// Passing null restores the default cursor.
			Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
		}
	}

	void OnMouseDown(){
		//Demo users are sent to the store instead of the site
		bool demo = false;

		//Mac builds keep the data folder inside .app/Contents, one level deeper
		if(File.Exists( Application.platform == RuntimePlatform.OSXPlayer ? Path.Combine(Application.dataPath, "../../buildID.txt") : Path.Combine(Application.dataPath, "../buildID.txt") )) {
				string[] lines = File.ReadAllLines(  Application.platform == RuntimePlatform.OSXPlayer ? Path.Combine(Application.dataPath, "../../buildID.txt") : Path.Combine(Application.dataPath, "../buildID.txt") );
				// Any matching line sets demo, and later lines cannot clear it. With no file, demo
				// stays false and siteURL opens.
				for(int i=0; i<lines.Length; i++){   
					if(lines[i].Contains("Branch: NewDemo")){
						demo = true;
					}
				} 
		}

		if(demo){
			Application.OpenURL(buyKSPURL);
		}else{
			Application.OpenURL(siteURL);
		}
	}

}

/*
 * Makes the player window borderless and places it near the centre of the screen through Windows
 * user32 calls. Start records the desktop resolution, then WindowedBorderless finds the window by
 * its caption, replaces its style, and moves and sizes it.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class WindowMan : MonoBehaviour {
	
	
	//--Move and size window--
	[DllImport("USER32.DLL", EntryPoint = "SetWindowLong")]
	public static extern int SetWindowLong(IntPtr hWnd, int _nIndex, int dwNewLong);
 
	[DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
	static extern IntPtr FindWindowByCaption(IntPtr ZeroOnly, string lpWindowName);
	
	[DllImport("user32.dll")]
	static extern bool DrawMenuBar(IntPtr hWnd);
	
	[DllImport("user32.dll")] 
	static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint wFlags);
	
	const int SWP_SHOWWINDOW = 0x40;
	const int WS_BORDER = 0x00800000;
    const int WS_CAPTION = 0x00C00000;
    const int WS_SYSMENU = 0x00080000;
    const int WS_MINIMIZEBOX = 0x00020000;
	const int GWL_STYLE = -16;

    readonly String WINDOW_NAME = "KSPLauncher";
	
	public int width, height;
	
	public bool borderless;
	
	int cWidth, cHeight;
	
	void Start ()
	{
		cWidth = Screen.currentResolution.width;
		cHeight = Screen.currentResolution.height;
        WindowedBorderless(960, 600);
	}
	
	public void WindowedBorderless (int _width, int _height)
	{
		// FindWindow matches the exact title KSPLauncher; if no such window exists, the handle is
		// zero.
		IntPtr thisGame = FindWindowByCaption (IntPtr.Zero, WINDOW_NAME);
        // Setting the style to only WS_SYSMENU drops the caption and border bits.
        SetWindowLong(thisGame, GWL_STYLE, WS_SYSMENU);
		// -2 is HWND_NOTOPMOST. The offsets 480 and 300 are half of 960x600, so on a 1920x1080
		// desktop the window's top-left corner lands at (480, 240).
		SetWindowPos (thisGame, -2, cWidth / 2 - 480, cHeight / 2 - 300, _width, _height, SWP_SHOWWINDOW);
		DrawMenuBar (thisGame);
	}
	
	
	
}

public enum KSPSiteType {
	KSPSTORE,
	SPACEPORT,
	FACEBOOK,
	TWITTER,
	YOUTUBE,
	REDDIT,
	TWITCH,
	FORUMS
};

public struct DynamicUIElement {
	public int totalSteps;
	public int currentStep;
	public System.Collections.Generic.List<string> values;
};

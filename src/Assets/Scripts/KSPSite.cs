/*
 * Makes a logo object act as a link: on hover it swaps the cursor and tints its material with a
 * color chosen by its site type, on exit it restores both, and on click it reports the type's name
 * through StatsCallHome and opens the site's address. Awake fills the address and the color table
 * once, from the type set on the component.
 */
using UnityEngine;

public class KSPSite : MonoBehaviour
{
    /// <summary>
    /// Picks the address in SetURLs and the tint index in OnMouseEnter; the address is fixed in
    /// Awake, so a later change to the type doesn't change it.
    /// </summary>
    public KSPSiteType type;
    public Texture2D cursorTexture;
    /// <summary>
    /// Receives the type's name on every click, before the browser opens.
    /// </summary>
    public StatsCallHome stcallhome;

    // Locally stored variables of the strings for the websites
    private string siteURL;

    // Highlight colors applied to the logo when moused-over
    private Color[] colors;

    private void Awake()
    {
        // Set the strings for the websites and the highlight colors
        SetURLs();
        SetColors();
    }

    /// <summary>
    /// Each site type maps to one fixed address.
    /// </summary>
    private void SetURLs()
    {
        // Sets up the URLs for the Sites
        switch (type)
        {
            case KSPSiteType.KSPSTORE:
                siteURL = "https://www.game-site.example/store";
                break;
            case KSPSiteType.SPACEPORT:
                siteURL = "http://spaceport.example";
                break;
            case KSPSiteType.FACEBOOK:
                siteURL = "https://www.facebook.com/pages/Example-Game/000000000000000";
                break;
            case KSPSiteType.TWITTER:
                siteURL = "https://twitter.com/ExampleGame";
                break;
            case KSPSiteType.YOUTUBE:
                siteURL = "http://www.youtube.com/user/ExampleGameOfficial";
                break;
            case KSPSiteType.REDDIT:
                siteURL = "http://www.reddit.com/r/examplegame";
                break;
            case KSPSiteType.TWITCH:
                siteURL = "http://twitch.tv/examplegametv";
                break;
            case KSPSiteType.FORUMS:
                siteURL = "http://forum.game-site.example/forum.php";
                break;
        }
    }

    /// <summary>
    /// The array order follows the case order in OnMouseEnter; indexes 0 and 1 are white, so those
    /// two types keep their untinted look on hover.
    /// </summary>
    private void SetColors()
    {
        // Sets up the Colors
        colors = new Color[8];
        colors[0] = new Color(1.0f, 1.0f, 1.0f);
        colors[1] = new Color(1.0f, 1.0f, 1.0f);
        colors[2] = new Color(0.019f, 0.298f, 0.847f);
        colors[3] = new Color(0.122f, 0.58f, 0.906f);
        colors[4] = new Color(0.737f, 0.09f, 0.133f);
        colors[5] = new Color(0.976f, 0.353f, 0.027f);
        colors[6] = new Color(0.576f, 0.074f, 0.792f);
        colors[7] = new Color(0.737f, 0.847f, 0.141f);
    }

    /// <summary>
    /// The custom cursor is skipped on the Linux player; the hotspot (5, 0) sits five pixels right
    /// of the texture's top-left corner.
    /// </summary>
    void OnMouseEnter()
    {
        // Highlighting the logo and changing Cursor upon mouseover
        if (Application.platform != RuntimePlatform.LinuxPlayer)
            Cursor.SetCursor(cursorTexture, new Vector2(5f, 0f), CursorMode.Auto);

        switch (type)
        {
            case KSPSiteType.KSPSTORE:
                // Setting the color through renderer.material changes this object's own material
                // instance, not the shared one.
                renderer.material.SetColor("_Color", colors[0]);
                break;
            case KSPSiteType.SPACEPORT:
                renderer.material.SetColor("_Color", colors[1]);
                break;
            case KSPSiteType.FACEBOOK:
                renderer.material.SetColor("_Color", colors[2]);
                break;
            case KSPSiteType.TWITTER:
                renderer.material.SetColor("_Color", colors[3]);
                break;
            case KSPSiteType.YOUTUBE:
                renderer.material.SetColor("_Color", colors[4]);
                break;
            case KSPSiteType.REDDIT:
                renderer.material.SetColor("_Color", colors[5]);
                break;
            case KSPSiteType.TWITCH:
                renderer.material.SetColor("_Color", colors[6]);
                break;
            case KSPSiteType.FORUMS:
                renderer.material.SetColor("_Color", colors[7]);
                break;
        }
    }

    void OnMouseExit()
    {
        // Reset color and Cursor upon mouseout
        if (Application.platform != RuntimePlatform.LinuxPlayer)
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);

        // White restores the untinted color whatever the type.
        renderer.material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f));
    }

    void OnMouseDown()
    {
        // Opens a URL when the logo mesh is clicked.
        stcallhome.SendInfo(type.ToString());
        // The type is reported first, then the address opens.
        Application.OpenURL(siteURL);
    }
}

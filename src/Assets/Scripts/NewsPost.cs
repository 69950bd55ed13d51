/*
 * Holds one news entry's date, link, title and body, set through the setters by News, writes them
 * into the child TextMeshes named "Date", "Title" and "Body" when DrawNewsPost runs, and opens the
 * link on click.
 */
using UnityEngine;

public class NewsPost : MonoBehaviour
{
    private string date;
    private string link;
    private string title;
    private string body;

    public Texture2D cursorTexture;

    /// <summary>
    /// Must run after the setters; children with other names are left untouched.
    /// </summary>
    public void DrawNewsPost()
    {
        foreach (Transform child in transform)
        {
            switch (child.gameObject.name)
            {
                case "Date":
                    // " -" separates the date from the title.
                    child.GetComponent<TextMesh>().text = date + " -";
                    break;
                case "Title":
                    child.GetComponent<TextMesh>().text = title;
                    break;
                case "Body":
                    child.GetComponent<TextMesh>().text = body;
                    break;
            }
        }
    }

    void OnMouseEnter()
    {
        // Changing Cursor upon mouseover
        if (Application.platform != RuntimePlatform.LinuxPlayer)
            Cursor.SetCursor(cursorTexture, new Vector2(5f, 0f), CursorMode.Auto);
    }

    void OnMouseExit()
    {
        // Reset Cursor upon mouseout
        if (Application.platform != RuntimePlatform.LinuxPlayer)
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    /// <summary>
    /// The link is the post's url attribute as read by News.
    /// </summary>
    void OnMouseDown()
    {
        // Opens the post's URL when it is clicked.
        Application.OpenURL(link);
    }

    public void setDate(string date)
    {
        this.date = date;
    }

    public void setLink(string link)
    {
        this.link = link;
    }

    public void setTitle(string title)
    {
        this.title = title;
    }

    public void setBody(string body)
    {
        this.body = body;
    }
}

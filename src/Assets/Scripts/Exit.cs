/*
 * Quits the application when its object is clicked and shows a custom cursor while hovered. It
 * keeps one instance alive across scene loads.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
    public Texture2D cursorTexture;

    void Awake()
    {
        // When a second object tagged Exit already exists, this copy is marked for removal so only
        // the first one stays.
        if (GameObject.FindGameObjectsWithTag("Exit").Length > 1)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    void OnMouseEnter()
    {
        Cursor.SetCursor(cursorTexture, new Vector2(5, 0), CursorMode.Auto);
    }

    void OnMouseExit()
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    void OnMouseDown()
    {
        QuitLauncher();
    }

    void QuitLauncher()
    {
        Application.Quit();
    }
}

/*
 * Drives a graphics-profile dropdown. One button shows or hides the list, and five profile buttons
 * each apply a named profile through the graphics screen, close the list and update the label. All
 * six buttons share a single handler that tells them apart by reference.
 */
using UnityEngine;

public class GraphicsProfiles : MonoBehaviour
{
    public Transform profileDropDown;
    public UIButton dropper, minButton, lowButton, normButton, highButton, maxButton;
    public SpriteText currentSel;
    public GraphicsScreen gs;
    // Use this for initialization
    void Start()
    {
        // The list starts hidden, and the label reads Custom because no profile is applied at
        // startup.
        profileDropDown.gameObject.SetActive(false);
        currentSel.Text = "Custom";
        dropper.AddValueChangedDelegate(profileChangedDel);
        minButton.AddValueChangedDelegate(profileChangedDel);
        lowButton.AddValueChangedDelegate(profileChangedDel);
        normButton.AddValueChangedDelegate(profileChangedDel);
        highButton.AddValueChangedDelegate(profileChangedDel);
        maxButton.AddValueChangedDelegate(profileChangedDel);
    }

    private void profileChangedDel(IUIObject obj)
    {
        if (obj == dropper)
        {
            // Toggles based on the list's state in the hierarchy. If a parent is inactive, it
            // reads as inactive, so the click sets it active.
            profileDropDown.gameObject.SetActive(!profileDropDown.gameObject.activeInHierarchy);
        }
        else if (obj == minButton)
        {
            // Profile keys passed to the graphics screen are upper case, while the label shows the
            // title-case name.
            gs.setGraphicsProfile("MINIMUM");
            profileDropDown.gameObject.SetActive(false);
            currentSel.Text = "Minimum";
        }
        else if (obj == lowButton)
        {
            gs.setGraphicsProfile("LOW");
            profileDropDown.gameObject.SetActive(false);
            currentSel.Text = "Low";
        }
        else if (obj == normButton)
        {
            gs.setGraphicsProfile("NORMAL");
            profileDropDown.gameObject.SetActive(false);
            currentSel.Text = "Normal";
        }
        else if (obj == highButton)
        {
            gs.setGraphicsProfile("HIGH");
            profileDropDown.gameObject.SetActive(false);
            currentSel.Text = "High";
        }
        else if (obj == maxButton)
        {
            gs.setGraphicsProfile("MAXIMUM");
            profileDropDown.gameObject.SetActive(false);
            currentSel.Text = "Maximum";
        }
    }
}

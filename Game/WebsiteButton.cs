/*
 * Application.OpenURL opens websiteURL when the attached HUDButton is released.
 */
using UnityEngine;

[RequireComponent(typeof(HUDButton))]
public class WebsiteButton : MonoBehaviour
{
    public string websiteURL;

    void Awake()
    {
        GetComponent<HUDButton>().OnButtonUp += () =>
        {
            Application.OpenURL(websiteURL);
        };
    }
}

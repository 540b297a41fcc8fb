/*
 * Passes url to Application.OpenURL whenever the HUDButton on the same object is released; a null
 * or empty url does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(HUDButton))]
public class OpenURLButton : MonoBehaviour {
    private HUDButton button;
    public string url;

    private void Awake() {
        button = GetComponent<HUDButton>();
        button.OnButtonUp += OpenSite;
    }

    private void OpenSite() {
        if (!string.IsNullOrEmpty(url)) {
            Application.OpenURL(url);
        }
    }
}

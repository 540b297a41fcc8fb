/*
 * Draws a debug IMGUI menu that switches between singleplayer and multiplayer test submenus. While
 * a submenu is active, every GUI event is handed to it. Its back action clears the submenu, which
 * returns to the two root buttons.
 */
using UnityEngine;

public class TestMenu : MonoBehaviour
{
    private ITestSubmenu submenu;

	void Start () 
    {
	}

    void OnGUI()
    {
        if (submenu != null) submenu.OnGUI();
        else
        {
            if (GUI.Button(new Rect(5, 0, 150, 30), "SINGLEPLAYER"))
            {
                TestSingleplayerMenu newSubmenu = new TestSingleplayerMenu();
                newSubmenu.SetBackAction(BackFromSubmenu);
                submenu = newSubmenu;
                // Both buttons put the game in singleplayer mode, and only the singleplayer button
                // also disconnects from the server.
                GameManager.Instance.setSinglePlayerMode();
                GameManager.Instance.server.Disconnect();
            }
            if (GUI.Button(new Rect(5, 30, 150, 30), "MULTIPLAYER"))
            {
                TestMultiplayerMenu newSubmenu = new TestMultiplayerMenu();
                newSubmenu.SetBackAction(BackFromSubmenu);
                submenu = newSubmenu;
                GameManager.Instance.setSinglePlayerMode();
            }
        }
    }

    private void BackFromSubmenu()
    {
        submenu = null;
    }
}

/*
 * Wires each tutorial button to switch GameManager to its tutorial and load the tutorial level,
 * and links the buttons into main-menu key navigation. On Start it auto-launches the tutorial of
 * TutorialManagers[1] if the model's flag is set.
 */
using UnityEngine;

public class TutorialMenu : MonoBehaviour 
{
	public MainMenu MainMenu;
	public TutorialButton[] TutorialButtons;

	void Start()
	{
		for (int i = 0; i < this.TutorialButtons.Length; i++)
		{
			// btn is declared inside the loop, so each handler captures its own button.
			var btn = this.TutorialButtons[i];
			btn.OnButtonUp += () =>
				{
					GameManager.Instance.SwitchTutorial(btn.TutorialName);
					GameManager.Instance.singlePlayer.tutorialModel.loadLevel();
				};

			UIButtonKeys btnKeys = btn.gameObject.AddComponent<UIButtonKeys>();
			btnKeys.selectOnUp = this.MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();

			if (i == 0)
			{
				this.MainMenu.SetTopToBottomReturnButton(btn.gameObject);
			}
		}

		if (GameManager.Instance.singlePlayer.tutorialModel.autoLoadSecondTutoral)
		{
			// The flag is cleared before loading, so returning to this menu doesn't launch the
			// tutorial again.
			GameManager.Instance.singlePlayer.tutorialModel.autoLoadSecondTutoral = false;
			GameManager.Instance.SwitchTutorial(GameManager.Instance.TutorialManagers[1].TutorialName);
			GameManager.Instance.singlePlayer.tutorialModel.loadLevel();
		}
	}
}

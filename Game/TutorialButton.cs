/// <summary>
/// HUDButton carrying the tutorial name that TutorialMenu switches to when it is pressed.
/// </summary>
public class TutorialButton : HUDButton
{
	public string TutorialName;
}

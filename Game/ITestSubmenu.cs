/// <summary>
/// A page of the debug TestMenu; it draws itself with the immediate-mode GUI.
/// </summary>
public interface ITestSubmenu
{
    void OnGUI();
}

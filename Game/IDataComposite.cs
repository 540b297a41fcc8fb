/// <summary>
/// A part of the player's progress (profile, ship, upgrade, track) that loads and saves its state
/// through the data saver of the active mode.
/// </summary>
public interface IDataComposite
{
    void setDataSaver(IDataSaver saver);
}

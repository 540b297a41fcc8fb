/*
 * Shows the star rating for one race of the current cup, either the versus race or the league
 * track keyed by RaceIndex. SetActive holds or releases the hover look of the slot's button color
 * and scale effects. Those effects are collected in Awake, so they must exist on this object by
 * then.
 */
using UnityEngine;

public class LeagueRaceSlot : MonoBehaviour
{
    public RaceStar Star;

    public int RaceIndex;
    public bool IsVersus;
    private UIButtonColorEx[] _buttonColors;
    private UIButtonScaleEx[] _buttonScales;

    private void Awake()
    {
        _buttonColors = GetComponents<UIButtonColorEx>();
        _buttonScales = GetComponents<UIButtonScaleEx>();
    }

	public void Refresh()
    {
        if (IsVersus)
        {
            Star.SetStarLevel(GameManager.Instance.singlePlayer.career.CurrentCup.versus.RaceStars);
        }
        else
        {
            // An index at or past the track count hides the slot instead of looking it up. For
            // example, four tracks and RaceIndex 4 hide it.
            if (RaceIndex < GameManager.Instance.singlePlayer.career.CurrentCup.league.TrackComponents.Count)
            Star.SetStarLevel(GameManager.Instance.singlePlayer.career.CurrentCup.league.TrackComponents[RaceIndex].RaceStars);
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// True keeps the state and forces hover on. False only clears KeepState and does not force
    /// hover off itself.
    /// </summary>
    public void SetActive(bool active)
    {
        foreach (var scale in _buttonScales)
        {
            scale.KeepState = active;
            if (active)
            {
                scale.ForceHover(true);
            }
        }
        foreach (var color in _buttonColors)
        {
            color.KeepState = active;
            if (active)
            {
                color.ForceHover(true);
            }
        }
    }
}

/*
 * Flag achievement for beating Gizmo: the first true set of BeatedGizmo saves it, reports it and
 * unlocks "BeatGizmo", and later sets change nothing.
 */
using UnityEngine;

public class BeatGizmoAchievement : AAchievement
{
    private bool _beatedGizmo;

    public bool BeatedGizmo
    {
        get
        {
            return _beatedGizmo;
        }
        set
        {
            // Guard on a false-to-true change: a repeat win does not save, report or unlock again.
            if (!_beatedGizmo && value)
            {
                _beatedGizmo = value;
                PreferencesWrapper.savePropery("BeatGizmoAchievement.BeatedGizmo", value);
                this.SendUpdate();
                if (_beatedGizmo)
                {
                    UnlockAchivement("BeatGizmo");
                }
                
            }
        }
    }

    public override void Load()
    {
        // Load reads the saved flag, defaulting to false, and does not report.
        _beatedGizmo = PreferencesWrapper.loadBoolPropery("BeatGizmoAchievement.BeatedGizmo", false);
    }

    public override float GetPercentage()
    {
        return BeatedGizmo ? 1f : 0f;
    }

    public override string GetGameCenterId()
    {
        return "BeatGizmo";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_GIZMO";
    }

    public override string GetSteamId()
    {
        // The Steam id is "beat 5", unlike the Game Center id, which is the plain name.
        return "beat 5";
    }

    protected override int GetValue()
    {
        return _beatedGizmo ? 1 : 0;
    }

    protected override void SetValue(int val)
    {
        // Any non-zero value sets the flag; no save or report follows.
        _beatedGizmo = val != 0;
    }
}

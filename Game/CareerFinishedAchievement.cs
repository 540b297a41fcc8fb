/*
 * Tracks career progress as a float that can only rise. Each rise is saved, reported, and unlocks
 * "CareerFinished" once progress reaches 1. The base class gets progress as an int in thousandths
 * through GetValue and SetValue.
 */
using UnityEngine;

public class CareerFinishedAchievement : AAchievement
{
    private float _progress;

    public float Progress
    {
        get { return _progress; }
        set
        {
            // Lower or equal values are ignored, so progress never goes back.
            if (value > _progress)
            {
                _progress = value;
                PreferencesWrapper.savePropery("CareerFinishedAchievement.Progress", value);
                SendUpdate();
                if (_progress >= 1f)
                {
                    UnlockAchivement("CareerFinished");
                }
            }
        }
    }

    public override void Load()
    {
        _progress = PreferencesWrapper.loadFloatPropery("CareerFinishedAchievement.Progress", 0f);
    }

    public override float GetPercentage()
    {
        // Anything above 1 reports as 1, e.g. 1.2 gives 1.
        return Mathf.Clamp01(_progress);
    }

    public override string GetGameCenterId()
    {
        return "CareerFinished";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_CAREER_FINISHED";
    }

    public override string GetSteamId()
    {
        return "progress";
    }

    protected override int GetValue()
    {
        // Truncates to thousandths: 0.4567 becomes 456, and SetValue turns 456 back into 0.456.
        return (int)(_progress * 1000f);
    }

    protected override void SetValue(int val)
    {
        _progress = val / 1000f;
    }
}

/*
 * ScriptableObject holding the race event clips and one shared volume. Each play method sends its
 * clip through RaceSfxPlayer.Instance at tVolume with the same true flag. The static Instance is
 * reached from elsewhere instead of through a direct reference.
 */
using UnityEngine;
public class EventSoundManager : ScriptableObject 
{
    public AudioClip FinalLap;
    public AudioClip BronzeAwarded;
    public AudioClip SilverAwarded;
    public AudioClip GoldAwarded;
    public AudioClip Eliminated;
    public AudioClip ContestantEliminated;
    public AudioClip RaceComplete;
	
	public float tVolume=0.7f;

    private static EventSoundManager _instance = null;
    
    public static EventSoundManager Instance
    {
        get
        { 
            return _instance; 
           
        }
    }

    void Awake()
    {
        // Instance stays null until Awake runs; if several instances wake, the last one to wake
        // replaces the others.
        _instance = this;
    }
       
    public void playFinalLap()
    {
        RaceSfxPlayer.Instance.playIContinuedSound(FinalLap, tVolume, true);
    }

    public void playBronzeAwarded()
    {
        RaceSfxPlayer.Instance.playIContinuedSound(BronzeAwarded, tVolume, true);
    }

    public void playSilverAwarded()
    {
        RaceSfxPlayer.Instance.playIContinuedSound(SilverAwarded, tVolume, true);
    }

    public void playGoldAwarded()
    {
        RaceSfxPlayer.Instance.playIContinuedSound(GoldAwarded, tVolume, true);
    }
    
    public void playEliminated()
    {
        RaceSfxPlayer.Instance.playIContinuedSound(Eliminated, tVolume, true);
    }
    
    public void playContestantEliminated()
    {
        RaceSfxPlayer.Instance.playIContinuedSound(ContestantEliminated, tVolume, true);
    }

    public void playRaceComplete()
    {
        RaceSfxPlayer.Instance.playIContinuedSound(RaceComplete, tVolume, true);
    }

}

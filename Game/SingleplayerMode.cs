using System;
using UnityEngine;

/**
 * Clasa care gestioneaza modul de joc singleplayer. Contine referinte catre modelul de date pentru un mod de joc singleplayer. 
 * Modelul de date contine informatiile specifice fiecarui mod de joc, cate rase, numarul de lapuri etc.
 * 
 */

/// <summary>
/// Modul de joc single player
/// </summary>
[Serializable]
public class SingleplayerMode : AMode
{
	/// <summary>
	/// Class with modifiers of speed for speedometers based on singleplayer race mode.
	/// </summary>
	[Serializable]
	public class AiSpeedModifier
	{
		public float AiDistanceSpeedModifier;
		
		public float AiBehindTriggerDistance;
		
		public float AiAheadTriggerDistance;
		
		public float AiCloseTriggerDistance;
	}
	
	/// <summary>
	/// Class with modifiers of speed for speedometers based on singleplayer race mode.
	/// </summary>
	[Serializable]
	public class AiSpeedModifierWithFallback : AiSpeedModifier
	{
		public bool Override;
	}
		
	public AiSpeedModifier AiModifier;

    public DifficultLevel[] diffLevels;

    public SingleRaceModel singleRaceModel;

    public DestructionRaceModel destructionRaceModel;

    public EliminationRaceModel eliminationRaceModel;
	
	public TimeTrialModel timeTrialModel;

    public CareerModel career;

    public DebugModel debugModel;
    public PlayerShip debugPlayer;

    public bool RunInDemo;
    public DemoModel DemoModel;
    
	public TutorialModel tutorialModel;
	
	public RacerProfile[] enemies;
	
	[HideInInspector]
	public RacerProfile[] Enemies;
	
	/// <summary>
	/// This assigns the same serialized array, not a copy, so it undoes any later reassignment of
	/// Enemies.
	/// </summary>
	public void RestoreEnemies() {
		Enemies = enemies;
	}
	
	public override void init ()
	{
        // Unlike multiplayer there is no China branch here, so single player never uses the remote
        // saver.
        if (Application.platform == RuntimePlatform.IPhonePlayer && DeployManager.ValidateTag("iOSfree"))
            saver = new AppleDataSaver();
        else
            saver = new LocalDataSaver();

        singleRaceModel.init();
        destructionRaceModel.init();        
        eliminationRaceModel.init();
		timeTrialModel.init();
        career.init();

        // Any serialized DebugModel is replaced by a fresh instance before init.
        debugModel = new DebugModel();
        debugModel.init();

		tutorialModel.init();

		this.DemoModel.init();
		
		RestoreEnemies();
    }
	
	/// <summary>
	/// trackIndex must be valid in all three TrackComponents arrays. RacesScored grows only when
	/// none of the three race types has 3 stars on that track.
	/// </summary>
	public void PlayerWonTrack(int trackIndex)
	{
        bool isPerfectRace = singleRaceModel.TrackComponents[trackIndex].RaceStars == 3 ||
                             destructionRaceModel.TrackComponents[trackIndex].RaceStars == 3 ||
                             eliminationRaceModel.TrackComponents[trackIndex].RaceStars == 3;
		
		if(!isPerfectRace)
		{
			GameManager.Instance.AchievementManager.FirstDuty.RacesScored++;
		}
	}
}

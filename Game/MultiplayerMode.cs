using System;
using UnityEngine;
using Glow11;

/**
 * Clasa care gestioneaza modul de joc multiplayer. Contine referinte catre modelul matchmakingului. 
 * Modelul matchmakingului retine toate informatiile pentru cererile si raspunsurile
 * de pe server (sincronizeaza date precum pozitia jucatorului, numele jucatorului, pozitia de la final si altele)
 * 
 */

/// <summary>
/// Modul de joc multiplayer
/// </summary>
[Serializable]
public class MultiplayerMode : AMode
{
	public GhostModel ghosts;
	public GhostDebugModel ghostDebug;
	
	public RacerProfile[] fakeGhostModels;
	
	public MultiplayerModel multiplayer;
	public BetRaceModel betMode;
	public MultiDestructionRaceModel destructionM;
	public ChinaKillMatchModel killMatch;
	public ChinaSpeedMatchModel speedMatch;
	
	
	[SerializeField]
	private bool useGameCenter = true;
	
	public bool UseGameCenter
	{
		get
		{
			return false;
		}
		set
		{
		}
	}
	
	
	private GameCenterModel _gameCenter;
	public GameCenterModel GameCenter
	{
		get
		{
			if (!UseGameCenter)
			{
				return null;
			}
			
			return _gameCenter;
		}
		protected set
		{
			_gameCenter = value;
		}
	}
	
	public GooglePlayModel GooglePlayModel;
	
	public override void init ()
	{
		// China builds keep progress through the remote saver. Free iOS builds use the Apple
		// saver. Every other build saves locally.
		if (GameManager.Instance.GameDeployType == GameType.China)
        {
            saver = new RemoteDataSaver();  
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer && DeployManager.ValidateTag("iOSfree"))
            saver = new AppleDataSaver();
        else
            saver = new LocalDataSaver();
		
		ghosts.init();
		ghostDebug.init();		
		multiplayer.init();
		betMode.init();
		destructionM.init();
		
		// The kill and speed match models are set up only in the China and ExpCN builds.
		if (GameManager.Instance.GameDeployType == GameType.China || GameManager.Instance.GameDeployType == GameType.ExpCN)
		{
			killMatch.init();
			speedMatch.init();
		}

		// The GameCenter getter returns null whenever UseGameCenter is false.
		if (UseGameCenter)
		{
			GameCenter = new GameCenterModel();
			GameCenter.init();
		}
		
		// The model is created only for the Google Play payment plugin. Otherwise the field keeps
		// whatever value it was serialized with.
		if(GameManager.Instance.MicropaymentsManager.CurrentPlugin.Name == "GooglePlayStore") {
			this.GooglePlayModel = new GooglePlayModel();
			this.GooglePlayModel.init();
		}

		// The mode always starts inactive. PlayerProfile picks its ship index slots from this
		// flag.
		IsActive = false;
	}
	
	public bool IsActive
	{
		get;
		set;
	}
}

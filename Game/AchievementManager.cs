/*
 * Builds a fixed set of thirty achievement objects, holds them both in named public fields and in
 * one list, and has each one load its own saved state. CreateAchievements is the entry point: it
 * fills the fields and the list, then walks the list calling Load on each entry. UpdateAchievement
 * only writes the values of GetGameCenterId, GetGooglePlayId and GetPercentage to the Unity log.
 * Init only raises the ready flag.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class AchievementManager : MonoBehaviour
{
	/// <summary>
	/// Holds the same instances as the public fields, in the order PrepareAchievements adds them.
	/// BeatGizmo comes third here, unlike in the field order, and this order is the one
	/// LoadAchievements follows.
	/// </summary>
	private List<AAchievement> _achievements = new List<AAchievement>();
	private bool _isReady;

	//Achievements
	public BeatDukeAchievement BeatDuke;
	public BeatForceAchievement BeatForce;
	public BeatKatanaAchievement BeatKatana;
	public BeatLunaAchievement BeatLuna;
	public BeatNerdAchievement BeatNerd;
	public BeatGizmoAchievement BeatGizmo;
	public BeatShadowAchievement BeatShadow;
	public BeatSparkAchievement BeatSpark;
	public BeatSwanAchievement BeatSwan;
	public BeatSwitchAchievement BeatSwitch;
	public MagnateAchievement Magnate;
	public PimpedRideAchievement PimpedRide;
	public SerialKillerAchievement SerialKiller;
	public GunmanAchievement Gunman;
	public HectorAchievement Hector;
	public NeverAloneAchievement NeverAlone;
	public TrueWinnerAchievement TrueWinner;
	public OnlineRacerAchievement OnlineRacer;
	public TrueHunterAchievement TrueHunter;
	public AddictedToSpeedAchievement AddictedToSpeed;
	public GoldenAvatarAchievement GoldenAvatar;
	public AlternativeRoadsAchievement AlternativeRoads;
	public NitroglycerineAchievement Nitroglycerine;
	public GunslingerAchievement Gunslinger;
	public RocketmanAchievement Rocketman;
	public MrDynamiteAchievement MrDynamite;
	public CareerFinishedAchievement CareerFinished;
	public WeldedexFanAchievement WeldedexFan;
	public SapperAchievement Sapper;
	public FirstDutyAchievement FirstDuty;

	void Awake()
	{
	}

	private void StoreStatsIfNecessary()
	{
	}

	private bool m_bRequestedStats;
	private bool m_bStatsValid;
	[HideInInspector]
	public bool m_bStoreStats;
	void FixedUpdate()
	{
	}
	
	/// <summary>
	/// Order matters: LoadAchievements walks _achievements, which stays empty until
	/// PrepareAchievements fills it. The list is never cleared, so a second call appends thirty
	/// more new objects, leaving sixty entries that are all loaded again, while the fields point
	/// only at the newest thirty.
	/// </summary>
	public void CreateAchievements()
	{
		PrepareAchievements();
		LoadAchievements();
	}

	public void ResetAchivements()
	{
	}

	/// <summary>
	/// Overwrites every public achievement field with a new instance, so anything assigned to them
	/// in the inspector is replaced, then appends each instance to _achievements.
	/// </summary>
	private void PrepareAchievements()
	{
		BeatDuke = new BeatDukeAchievement();
		BeatForce = new BeatForceAchievement();
		BeatGizmo = new BeatGizmoAchievement();
		BeatKatana = new BeatKatanaAchievement();
		BeatLuna = new BeatLunaAchievement();
		BeatNerd = new BeatNerdAchievement();
		BeatShadow = new BeatShadowAchievement();
		BeatSpark = new BeatSparkAchievement();
		BeatSwan = new BeatSwanAchievement();
		BeatSwitch = new BeatSwitchAchievement();
		Magnate = new MagnateAchievement();
		PimpedRide = new PimpedRideAchievement();
		SerialKiller = new SerialKillerAchievement();
		Gunman = new GunmanAchievement();
		Hector = new HectorAchievement();
		NeverAlone = new NeverAloneAchievement();
		TrueWinner = new TrueWinnerAchievement();
		OnlineRacer = new OnlineRacerAchievement();
		TrueHunter = new TrueHunterAchievement();
		AddictedToSpeed = new AddictedToSpeedAchievement();
		GoldenAvatar = new GoldenAvatarAchievement();
		AlternativeRoads = new AlternativeRoadsAchievement();
		Nitroglycerine = new NitroglycerineAchievement();
		Gunslinger = new GunslingerAchievement();
		Rocketman = new RocketmanAchievement();
		MrDynamite = new MrDynamiteAchievement();
		CareerFinished = new CareerFinishedAchievement();
		WeldedexFan = new WeldedexFanAchievement();
		Sapper = new SapperAchievement();
		FirstDuty = new FirstDutyAchievement();

		_achievements.Add(BeatDuke);
		_achievements.Add(BeatForce);
		_achievements.Add(BeatGizmo);
		_achievements.Add(BeatKatana);
		_achievements.Add(BeatLuna);
		_achievements.Add(BeatNerd);
		_achievements.Add(BeatShadow);
		_achievements.Add(BeatSpark);
		_achievements.Add(BeatSwan);
		_achievements.Add(BeatSwitch);
		_achievements.Add(Magnate);
		_achievements.Add(PimpedRide);
		_achievements.Add(SerialKiller);
		_achievements.Add(Gunman);
		_achievements.Add(Hector);
		_achievements.Add(NeverAlone);
		_achievements.Add(TrueWinner);
		_achievements.Add(OnlineRacer);
		_achievements.Add(TrueHunter);
		_achievements.Add(AddictedToSpeed);
		_achievements.Add(GoldenAvatar);
		_achievements.Add(AlternativeRoads);
		_achievements.Add(Nitroglycerine);
		_achievements.Add(Gunslinger);
		_achievements.Add(Rocketman);
		_achievements.Add(MrDynamite);
		_achievements.Add(CareerFinished);
		_achievements.Add(WeldedexFan);
		_achievements.Add(Sapper);
		_achievements.Add(FirstDuty);
	}
	
	private void LoadAchievements()
	{
		// Each achievement restores its own state; a Load that throws ends the loop and leaves the
		// remaining entries unloaded.
		foreach (AAchievement achievement in _achievements)
			achievement.Load();
	}

	public void Init()
	{
		_isReady = true;
	}

	public void UpdateAchievement(AAchievement achievement)
	{
		// Nothing is sent anywhere else here: the three values are formatted into one Debug.Log
		// line.
		Debug.Log(string.Format("report achievement: {0}/{1} => {2}", achievement.GetGameCenterId(), achievement.GetGooglePlayId(), achievement.GetPercentage()));
	}
}

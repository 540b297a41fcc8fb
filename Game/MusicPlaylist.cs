using System;
using UnityEngine;

/**
 * Clasa care gestioneaza pemisia de melodii si comportamentul acesteia. Pentru fiecare melodie utilizata in joc avem retimem informatii precum
 * teul melodiei, calea unde aceasta se afla, melodii sa fie in mod random sau nu.
 * 
 */

[Serializable]
public class MusicPlaylist	
{
	/// <summary>
	/// Available music tracks.
	/// </summary>
	[SerializeField]
	private MusicTrack[] tracks;

	/// <summary>
	/// Available music tracks special for China.
	/// </summary>
	[SerializeField]
	private MusicTrack[] tracksForChina;
	
	/// <summary>
	/// Available music tracks special for WP8.
	/// </summary>
	[SerializeField]
	private MusicTrack[] tracksForWP8;
	
	
	private int index;
	
	private string musicResourcesPath = "full";
	
	
	/// <summary>
	/// Deploy checks are evaluated in order China, then WP8, then the default list. The selection
	/// is made on every read.
	/// </summary>
	public MusicTrack[] Tracks
	{
		get
		{
			MusicTrack[] t = null;
			
			if (GameManager.Instance.GameDeployType == GameType.China)
            {
                t = tracksForChina;
            }
			else if (DeployManager.ValidateTag("WP8"))
			{
				t = tracksForWP8;
			}
			else 
			{
				t = tracks;
			}
			
            return t;
		}
	}
	
	public MusicTrack[] ChinaTracks
	{
		get
		{
			return tracksForChina;	
		}
	}
	
	public MusicTrack[] WorldTracks
	{
		get
		{
			return tracks;	
		}
	}
	
	public MusicTrack[] WP8Tracks
	{
		get
		{
			return tracksForWP8;
		}
	}
	
	public void init()
	{	
		// The path is built from the clip name before UnloadAsset releases the clip. Afterwards
		// the track is reachable only by path, for example "full/Theme" or "full/full_wp8/Theme".
		musicResourcesPath = "full";
		
		// Only WorldPaid processes the default list. Any non-WP8 build that is not WorldPaid
		// processes the China list.
		if(GameManager.Instance.GameDeployType == GameType.WorldPaid)
		{
			foreach (MusicTrack track in this.tracks)
			{
				if (track != null && null != track.resource)
				{
					track.path = musicResourcesPath + "/" + track.resource.name;
					
					Resources.UnloadAsset(track.resource);
				}
			}
		}
		else if (DeployManager.ValidateTag("WP8"))
		{
			foreach (MusicTrack track in this.tracksForWP8)
			{
				if (track != null && null != track.resource)
				{
					track.path = musicResourcesPath + "/full_wp8/" + track.resource.name;
					
					Resources.UnloadAsset(track.resource);
				}
			}
		}
		else 
		{
			foreach (MusicTrack track in this.tracksForChina)
			{
				if (track != null && null != track.resource)
				{
					track.path = musicResourcesPath + "/" + track.resource.name;
					
					Resources.UnloadAsset(track.resource);
				}
			}
		}
	}
	
	public bool IsRandom
	{
		get;
		private set;
	}
	
	public MusicTrack getCurrentTrack()
	{
		return Tracks[this.Index];
	}
	
	/// <summary>
	/// Every read and write is reduced modulo the active list length. An empty list throws
	/// DivideByZeroException.
	/// </summary>
	public int Index
	{
		get
		{
			return index%Tracks.Length;
		}
		set
		{
			// Any explicit index choice leaves random mode.
			this.IsRandom = false;
			this.index = value%Tracks.Length;
		}
	}
	
	public void next()
	{
		// This wraps around, so with 4 tracks, index 3 becomes 0.
		this.Index = this.Index + 1;
	}
	
	public void random()
	{
		this.IsRandom = true;
		// This writes the field directly so IsRandom stays true. The integer Range excludes its
		// maximum, so the result is 0 to Length-1.
		this.index = UnityEngine.Random.Range(0, this.Tracks.Length);
	}
}

/**
 * Clasa care gestioneaza informatii despre o melodie. Contine informatii despre nume, autor, calea fata de melodie.
 * Pentru fiecare melodie avem si optiuni de a crea animatii. Sensitivity, frequencyMin si frequencyMax sunt optiuni pentru a creea efecte de
 * algoritmul care cauta bass-ul in melodie.
 * 
 */

[System.Serializable]
public class MusicTrack
{
	public AudioClip resource;
	public string title;
	public string path;
	public float frequencyMin;
	public float length;
	public float threshold = 0.75f;
	public float sensitivity = 4;
	public float frequencyMax = 11000;

}

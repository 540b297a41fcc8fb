/*
 * Shows kill-race rankings in three lists: the last race's results from the kill-match model, and
 * weekly or total tables fetched from the ranking server. init wires the tab buttons and
 * subscribes to the server's table-ready event and to both mode menus' track selection, which sets
 * the track id used in requests. Each list keeps a pool of row slots that are reused across fills
 * and blanked rather than destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class KillMatchRanking : MonoBehaviour
{
	public KillMatchMenu modeMenu;
    public SpeedMatchMenu modeMenu2;
	
	public GameObject rangingRoot;
	public GameObject speedRankingRoot;
	public GameObject killRankingRoot;
	
	
	public UILabel trackName;
	public HUDButton lastBtn;
	public HUDButton weaklyBtn;
	public HUDButton totalBtn;
	public GameObject lastRaceNamesRoot;
	public GameObject weaklyRaceNamesRoot;
	public GameObject totalRaceNamesRoot;
	public GameObject weaklyWindowRoot;
	public GameObject totalWindowRoot;
	public GameObject slotPrefab;
	
	private List<RankingSlot> lastList = new List<RankingSlot>();
	private List<RankingSlot> weaklyList = new List<RankingSlot>();
	private List<RankingSlot> totalList = new List<RankingSlot>();
	/// <summary>
	/// Index of the track last selected in either mode menu; 0 until a selection arrives.
	/// </summary>
	private int trackId;
	/// <summary>
	/// Set by the weekly and total buttons so TableReady knows which list the incoming table fills.
	/// </summary>
	private bool weakly;
	
	/// <summary>
	/// Meant to run once; a second call attaches every handler again.
	/// </summary>
	public void init()
	{
		modeMenu.TrackSelected += OnTrackSelected;
        modeMenu2.TrackSelected += OnTrackSelected;
		GameManager.Instance.server.RankingServer.tabbleReady += TableReady;
		weaklyWindowRoot.SetActive(false);
		totalWindowRoot.SetActive(false);
		
		lastBtn.OnButtonUp += delegate 
		{
			RaceResultFill();
		};
		
		weaklyBtn.OnButtonUp += delegate 
		{
			ClearList(1);
			// Requests the table for the selected track. TableReady writes the rows when the
			// server raises its ready event.
			GameManager.Instance.server.RankingServer.GetRankingFromRace(trackId, 1, true);
			weakly = true;
		};
		
		totalBtn.OnButtonUp += delegate 
		{
			ClearList(2);
			GameManager.Instance.server.RankingServer.GetRankingFromRace(trackId, 1, false);
			weakly = false;
		};
	}
	
	private void OnDestroy()
	{
		GameManager.Instance.server.RankingServer.tabbleReady -= TableReady;
	}
	
	public void ShowNowKill()
	{
		rangingRoot.SetActive(true);
		speedRankingRoot.SetActive(false);
		killRankingRoot.SetActive(true);
	}

	private void OnTrackSelected(string name, int id)
	{
		trackName.SetLocalizedText(name);
		trackId = id;
	}
	
	public void RaceResultFill()
	{
		// An empty track name leaves the label blank instead of being looked up as a key.
		if(GameManager.Instance.multiplayer.killMatch.lastRaceTrack != string.Empty)
			trackName.SetLocalizedText(GameManager.Instance.multiplayer.killMatch.lastRaceTrack);
		else
			trackName.text = string.Empty;
		var results = GameManager.Instance.multiplayer.killMatch.results; 
		ClearList(0);
		for(int i = 0; i < results.Count; i++)
		{
			// The player's own row has all three cells wrapped in an NGUI colour tag; other rows
			// stay plain text.
			string place = results[i].isPlayer?string.Format("[{0}]{1}[-]","23DF13", results[i].place.ToString()):results[i].place.ToString();
			string playerName = results[i].isPlayer?string.Format("[{0}]{1}[-]","23DF13", results[i].playerName):results[i].playerName;
			string frag =  results[i].isPlayer?string.Format("[{0}]{1}[-]","23DF13", results[i].frags.ToString()):results[i].frags.ToString();
			AddPosition(0, i, place, playerName, frag);
		}
	}
	
	/// <summary>
	/// type picks the list: 0 for the last race, 1 for weekly, 2 for total. A position inside the
	/// pool reuses that slot. Otherwise a new slot is created under the list's root 50 units below
	/// the previous one, so the fourth slot lands at y -150. Callers pass positions 0, 1, 2 in
	/// order, so each new slot takes the next index.
	/// </summary>
	private void AddPosition(int type, int position, string place, string playerName, string frag)
	{
		RankingSlot slot = null;
		if(type == 0)
		{
			if(position < lastList.Count)
			{
				slot = lastList[position];
			}
			else
			{
				GameObject newSlot = NGUITools.AddChild(lastRaceNamesRoot, slotPrefab);
				RankingSlot rSlot = newSlot.GetComponent<RankingSlot>();
				newSlot.transform.localPosition = new Vector3(0, lastList.Count * - 50, 0);
				lastList.Add(rSlot);
				slot = rSlot;
			}
		}
		else if(type == 1)
		{
			if(position < weaklyList.Count)
			{
				slot = weaklyList[position];
			}
			else
			{
				GameObject newSlot = NGUITools.AddChild(weaklyRaceNamesRoot, slotPrefab);
				RankingSlot rSlot = newSlot.GetComponent<RankingSlot>();
				newSlot.transform.localPosition = new Vector3(0, weaklyList.Count * - 50, 0);
				weaklyList.Add(rSlot);
				slot = rSlot;
			}
			
		}
		else if(type == 2)
		{
			if(position < totalList.Count)
			{
				slot = totalList[position];
			}
			else
			{
				GameObject newSlot = NGUITools.AddChild(totalRaceNamesRoot, slotPrefab);
				RankingSlot rSlot = newSlot.GetComponent<RankingSlot>();
				newSlot.transform.localPosition = new Vector3(0, totalList.Count * - 50, 0);
				totalList.Add(rSlot);
				slot = rSlot;
			}
		}
		
		slot.position.text = place;
		slot.name.text = playerName;
		slot.value.text = frag;
	}
	
	/// <summary>
	/// Blanks every pooled slot of one list, using the same type codes, so rows left over from a
	/// longer earlier table show nothing.
	/// </summary>
	private void ClearList(int type)
	{
		if(type == 0)
		{
			for(int i = 0; i < lastList.Count; i++)
			{
				lastList[i].position.text = string.Empty;
				lastList[i].name.text = string.Empty;
				lastList[i].value.text = string.Empty;
			}
		}
		else if(type == 1)
		{
			for(int i = 0; i < weaklyList.Count; i++)
			{
				weaklyList[i].position.text = string.Empty;
				weaklyList[i].name.text = string.Empty;
				weaklyList[i].value.text = string.Empty;
			}
					
		}
		else if(type == 2)
		{
			for(int i = 0; i < totalList.Count; i++)
			{
				totalList[i].position.text = string.Empty;
				totalList[i].name.text = string.Empty;
				totalList[i].value.text = string.Empty;
			}
		}	
	}
	
	private void TableReady()
	{
		List<RankingPosition> positions = GameManager.Instance.server.RankingServer.GetPositionTable();
		string user = GameManager.Instance.server.User.Username;
	
		for(int j=0; j < positions.Count; j++)
		{
			// Places count from 1 in table order. Rows whose user name equals the server's current
			// user are highlighted, and kills fill the value column.
			string place = positions[j].UserName == user?string.Format("[{0}]{1}[-]","23DF13", (j+1).ToString()):(j+1).ToString();
			string playerName = positions[j].UserName == user?string.Format("[{0}]{1}[-]","23DF13", positions[j].UserName):positions[j].UserName;
			string frag = positions[j].UserName == user?string.Format("[{0}]{1}[-]","23DF13", positions[j].Kills.ToString()):positions[j].Kills.ToString();
			if(!weakly)
			{
				AddPosition(2, j, place, playerName, frag);
			}
			else
			{
				AddPosition(1, j, place, playerName, frag);			
			}
		}
	}
}

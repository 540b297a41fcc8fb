/*
 * Shows three ranking tables for the selected track: the last race from local results, and weekly
 * and all-time boards fetched from the ranking server. init wires the track-selection events from
 * both mode menus and the three tab buttons. The weekly and total buttons blank their table and
 * request data. The server's tabbleReady event then calls TableReady, which writes into the weekly
 * or total table depending on the weakly flag. Rows are pooled per table in AddPosition and
 * blanked by ClearList rather than destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpeedMatchRanking : MonoBehaviour
{
    public SpeedMatchMenu modeMenu;
    public KillMatchMenu modeMenu2;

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

    /// <summary>
    /// Set by OnTrackSelected and sent with each weekly or total request.
    /// </summary>
    private int trackId;

    /// <summary>
    /// Row pools indexed by table type, where 0 is last race, 1 is weekly and 2 is total.
    /// </summary>
    List<RankingSlot> lastList = new List<RankingSlot>();
    List<RankingSlot> weaklyList = new List<RankingSlot>();
    List<RankingSlot> totalList = new List<RankingSlot>();

    /// <summary>
    /// Records which board was last requested, because TableReady carries no information about
    /// which table the data belongs to.
    /// </summary>
    private bool weakly = false;
    /// <summary>
    /// Reused by every FormatTime call.
    /// </summary>
    protected TimeSpan span;
    
    public void init()
    {
        // init must run before the buttons or track selection are used.
        modeMenu.TrackSelected += OnTrackSelected;
        modeMenu2.TrackSelected += OnTrackSelected;
        GameManager.Instance.server.RankingServer.tabbleReady += TableReady;
        weaklyWindowRoot.SetActive(false);
        totalWindowRoot.SetActive(false);
        

        lastBtn.OnButtonUp += () =>
            {
                RaceResultFill();
            };

        weaklyBtn.OnButtonUp += () =>
        {
            ClearList(1);
            // The final argument is true for the weekly board and false for the total board, and
            // the weakly flag is set to match.
            GameManager.Instance.server.RankingServer.GetRankingFromRace(trackId, 0, true);
            weakly = true;
        };

        totalBtn.OnButtonUp += () =>
        {
            ClearList(2);
            GameManager.Instance.server.RankingServer.GetRankingFromRace(trackId, 0, false);
            weakly = false;
        };
    }

    void OnDestroy()
    {
        GameManager.Instance.server.RankingServer.tabbleReady -= TableReady;
    }

    public void ShowNowSpeed()
    {
        rangingRoot.SetActive(true);
        killRankingRoot.SetActive(false);
        speedRankingRoot.SetActive(true);
    }

    void OnTrackSelected(string name,int id)
    {
        trackName.SetLocalizedText(name);
        trackId = id;
    }

    #region Ranking from Server

    /// <summary>
    /// Rank is taken from list order, so row i shows place i+1. Rows whose username equals the
    /// signed-in user are wrapped in NGUI color markup in all three columns.
    /// </summary>
    private void TableReady()
    {
        List<RankingPosition> positions = GameManager.Instance.server.RankingServer.GetPositionTable();

        string playerName = GameManager.Instance.server.User.Username;

        for (int i = 0; i < positions.Count; i++)
        {
            string place = positions[i].UserName == playerName ? string.Format("[{0}]{1}[-]", "23DF13", (i + 1).ToString())
                : (i + 1).ToString();
            string name = positions[i].UserName == playerName ? string.Format("[{0}]{1}[-]", "23DF13", positions[i].UserName)
                : positions[i].UserName;
            string time = positions[i].UserName == playerName ? string.Format("[{0}]{1}[-]", "23DF13", FormatTime(positions[i].Time))
                : FormatTime(positions[i].Time);

            if (!weakly)
            {
                AddPosition(2, i, place, name, time);
            }
            else
            {
                AddPosition(1, i, place, name, time);
            }
        }
    }

    #endregion
    
    public void RaceResultFill()
    {
        // An empty lastRaceTrack clears the label instead of looking up a localization for it.
        if(GameManager.Instance.multiplayer.speedMatch.lastRaceTrack != string.Empty)
        trackName.SetLocalizedText(GameManager.Instance.multiplayer.speedMatch.lastRaceTrack);
        else
        trackName.text = string.Empty;

        List<ChinaSpeedMatchModel.RaceResults> results = GameManager.Instance.multiplayer.speedMatch.results;
       
        ClearList(0);
        for(int i = 0;i<results.Count;i++)
        {
            // Uses each result's own place value rather than its list index, and highlights the
            // local player's row the same way TableReady does.
            string place = results[i].isPlayer ? string.Format("[{0}]{1}[-]", "23DF13", results[i].place.ToString()) 
                : results[i].place.ToString();
            string name = results[i].isPlayer ? string.Format("[{0}]{1}[-]", "23DF13", results[i].playerName)
                : results[i].playerName;
            string time = results[i].isPlayer ? string.Format("[{0}]{1}[-]", "23DF13", FormatTime(results[i].totalTime)) 
                : FormatTime(results[i].totalTime);

            // lastList is cleared before refilling, so rows beyond a shorter new result stay blank.
            AddPosition(0,i, place, name, time);
        }
    }
    
    /// <summary>
    /// Callers pass positions 0, 1, 2 and so on in order, so a new row is created only when
    /// position equals the pool's count. Each new row is placed 50 units below the previous one,
    /// for example the third row sits at y = -100.
    /// </summary>
    private void AddPosition(int type,int position,string place,string playerName,string time)
    {
        RankingSlot ranking = null;
        if (type == 0)
        {
            if (position < lastList.Count)
            {
                ranking = lastList[position];
            }
            else
            {
                GameObject go = NGUITools.AddChild(lastRaceNamesRoot, slotPrefab);
                RankingSlot rs = go.GetComponent<RankingSlot>();
                rs.transform.localPosition = new Vector3(0, lastList.Count * -50, 0);
                lastList.Add(rs);
                ranking = rs;
            }
        }
        else if (type == 1)
        {
            if (position < weaklyList.Count)
            {
                ranking = weaklyList[position];
            }
            else
            {
                GameObject go = NGUITools.AddChild(weaklyRaceNamesRoot, slotPrefab);
                RankingSlot rs = go.GetComponent<RankingSlot>();
                rs.transform.localPosition = new Vector3(0, weaklyList.Count * -50, 0);
                weaklyList.Add(rs);
                ranking = rs;
            }
        }
        else if (type == 2)
        {
            if (position < totalList.Count)
            {
                ranking = totalList[position];
            }
            else
            {
                GameObject go = NGUITools.AddChild(totalRaceNamesRoot, slotPrefab);
                RankingSlot rs = go.GetComponent<RankingSlot>();
                rs.transform.localPosition = new Vector3(0, totalList.Count * -50, 0);
                totalList.Add(rs);
                ranking = rs;
            }
        }

        ranking.position.text = place;
        ranking.name.text = playerName;
        ranking.value.text = time;
    }

    /// <summary>
    /// Only the texts are emptied. The pooled rows stay, so the next fill reuses them.
    /// </summary>
    private void ClearList(int type)
    {
        if (type == 0)
        {
            for (int i = 0; i < lastList.Count; i++)
            {
                lastList[i].position.text = string.Empty;
                lastList[i].name.text = string.Empty;
                lastList[i].value.text = string.Empty;
            }
        }
        else if (type == 1)
        {
            for (int i = 0; i < weaklyList.Count; i++)
            {
                weaklyList[i].position.text = string.Empty;
                weaklyList[i].name.text = string.Empty;
                weaklyList[i].value.text = string.Empty;
            }
        }
        else if (type == 2)
        {
            for (int i = 0; i < totalList.Count; i++)
            {
                totalList[i].position.text = string.Empty;
                totalList[i].name.text = string.Empty;
                totalList[i].value.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Shows minutes, seconds and hundredths, for example 83.456 seconds becomes 01:23:45. Hours
    /// are dropped, so 3700 seconds shows as 01:40:00. Zero, NaN and infinity return the dash
    /// placeholder.
    /// </summary>
    public string FormatTime(float time)
    {
        if (time == 0 || float.IsNaN(time) || float.IsInfinity(time))
        {
            return "--:--:--";
        }
        span = System.TimeSpan.FromSeconds(time);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", span.Minutes, span.Seconds, span.Milliseconds / 10);
    }
}

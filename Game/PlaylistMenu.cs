/*
 * Builds the playlist screen: one row per playlist track plus a final Random row, each made from
 * the prefab under the grid. Choosing a row by release or by key selection highlights it and
 * unhighlights the previous _selectedTrack. It then updates the shared playlist's index or random
 * mode and calls MusicPlayer.Refresh to switch the music. Rows are sorted by object name and
 * linked into a wrap-around up/down chain for key navigation. After layout and the end of a frame,
 * focus moves to the highlighted row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaylistMenu : MonoBehaviour {
    public GameObject PlaylistTrackPrefab;
    public UIGrid PlaylistGrid;
    public string RandomText = "RANDOM";
    private PlaylistTrackHighlight _selectedTrack;
    private MusicPlayer AudioPlayer;

    /// <summary>
    /// Order comes from the name prefixes: zero-padded indexes keep tracks in playlist order and
    /// the "ZZZ 99999." prefix puts the random row after them.
    /// </summary>
    private static int SortByName(GameObject a, GameObject b) {
        return string.Compare(a.name, b.name);
    }

    /// <summary>
    /// A coroutine so it can wait for the end of the frame before focusing.
    /// </summary>
    private IEnumerator Start() {
        var btns = new List<GameObject>();
        AudioPlayer = MusicPlayer.Instance;
        for(int i = 0; i < GameManager.Instance.playlist.Tracks.Length; i++) {
            btns.Add(AddTrackToList(i));
        }
        var go = NGUITools.AddChild(PlaylistGrid.gameObject, PlaylistTrackPrefab);
        go.name = "ZZZ 99999. Random";
        var track = go.GetComponent<PlaylistTrackHighlight>();
        // Unlike track rows, choosing Random always reshuffles and refreshes, even if random mode
        // is already on.
        Action selectTrack = () => {
            if(_selectedTrack != null) {
                _selectedTrack.SetHighlight(false);
            }
            _selectedTrack = track;
            _selectedTrack.SetHighlight(true);
            GameManager.Instance.playlist.random();
            AudioPlayer.Refresh();
        };
        track.OnButtonUp += () => {
            selectTrack();
        };
        track.SelectionChanged += (sender, isSelected) => {
            if(isSelected) {
                selectTrack();
                ScrollToTrackSlot(sender);
            }
        };
        if(GameManager.Instance.playlist.IsRandom) {
            track.SetHighlight(true);
            _selectedTrack = track;
        } else {
            track.SetHighlight(false);
        }
        track.TrackNameLabel.SetLocalizedText(RandomText);
        track.TrackLenghtLabel.text = string.Empty;
        go.AddComponent<UIButtonKeys>();
        btns.Add(go);
        btns.Sort(SortByName);
        // The first row's up points to the last row and the last row's down to the first, making
        // the list wrap. With rows A, B, C: A.up = C, C.down = A, B.up = A, A.down = B, C.up = B,
        // B.down = C. Every row needs a UIButtonKeys, which both creation paths add.
        for(int i = 0; i < btns.Count; i++) {
            if(i == 0) {
                btns[i].GetComponent<UIButtonKeys>().selectOnUp = btns[btns.Count - 1].GetComponent<UIButtonKeys>();
                btns[btns.Count - 1].GetComponent<UIButtonKeys>().selectOnDown = btns[i].GetComponent<UIButtonKeys>();
            } else {
                btns[i].GetComponent<UIButtonKeys>().selectOnUp = btns[i - 1].GetComponent<UIButtonKeys>();
                btns[i - 1].GetComponent<UIButtonKeys>().selectOnDown = btns[i].GetComponent<UIButtonKeys>();
            }
        }
        PlaylistGrid.Reposition();
        // Focusing waits until the frame ends, after Reposition, so scrolling works from the
        // laid-out positions.
        yield return new WaitForEndOfFrame();
        FocusOnSelected();
    }

    /// <summary>
    /// Names use five-digit indexes, e.g. index 7 titled "X" becomes "00007. X". Each call's
    /// closure keeps its own i, so every row selects its own track.
    /// </summary>
    private GameObject AddTrackToList(int i) {
        var go = NGUITools.AddChild(PlaylistGrid.gameObject, PlaylistTrackPrefab);
        go.name = i.ToString("D5") + ". " + GameManager.Instance.playlist.Tracks[i].title;
        var track = go.GetComponent<PlaylistTrackHighlight>();
        Action selectTrack = () => {
            // Reselecting the current track outside random mode is ignored, so it does not restart.
            if(GameManager.Instance.playlist.IsRandom || GameManager.Instance.playlist.Index != i) {
                if(_selectedTrack != null) {
                    _selectedTrack.SetHighlight(false);
                }
                _selectedTrack = track;
                _selectedTrack.SetHighlight(true);
                GameManager.Instance.playlist.Index = i;
                AudioPlayer.Refresh();
            }
        };
        track.OnButtonUp += () => {
            selectTrack();
        };
        track.SelectionChanged += (sender, isSelected) => {
            if(isSelected) {
                selectTrack();
                ScrollToTrackSlot(sender);
            }
        };
        if(!GameManager.Instance.playlist.IsRandom && GameManager.Instance.playlist.Index == i) {
            track.SetHighlight(true);
            _selectedTrack = track;
        } else {
            track.SetHighlight(false);
        }
        track.TrackNameLabel.SetLocalizedText(GameManager.Instance.playlist.Tracks[i].title);
        // If the localization lookup returns "not defined" in any letter case, the raw title is
        // shown instead.
        if(string.Equals(track.TrackNameLabel.text.ToLower(), "not defined")) {
            track.TrackNameLabel.text = GameManager.Instance.playlist.Tracks[i].title;
        }
        track.TrackLenghtLabel.text = FormatTime(GameManager.Instance.playlist.Tracks[i].length);
        go.AddComponent<UIButtonKeys>();
        return go;
    }

    /// <summary>
    /// Zero gives a placeholder; otherwise the format is minutes:seconds:hundredths. For example,
    /// 125.5 s gives "02:05:50". Hours are dropped, so 3700 s shows "01:40:00".
    /// </summary>
    private string FormatTime(float timeInSeconds) {
        if(timeInSeconds == 0) {
            return "--:--:--";
        }
        var time = TimeSpan.FromSeconds(timeInSeconds);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", time.Minutes, time.Seconds, time.Milliseconds / 10);
    }

    private void ScrollToTrackSlot(GameObject slotObject) {
        RuntimeUtils.ScrollToObjectHorizontal(PlaylistGrid.gameObject, slotObject);
    }

    /// <summary>
    /// Does nothing when no row is highlighted.
    /// </summary>
    public void FocusOnSelected() {
        if(_selectedTrack != null) {
            UICamera.selectedObject = _selectedTrack.gameObject;
            ScrollToTrackSlot(_selectedTrack.gameObject);
        }
    }

}

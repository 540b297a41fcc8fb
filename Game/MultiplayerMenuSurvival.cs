/*
 * Records the last shown submenu in LastMenu and keeps its object alive across scene loads so the
 * value survives them.
 */
using UnityEngine;

public class MultiplayerMenuSurvival : MonoBehaviour {

    public SubMenuType LastMenu;
    public enum SubMenuType {
        None,
        Multiplayer,
        Ghost,
        Bet,
        GameCenter,
        GooglePlay,
        ChinaBet,
        ChinaKill,
        Destrucion,
        Tutorial,
        Shop
    }

    void Start() {
        DontDestroyOnLoad(gameObject);
    }
}

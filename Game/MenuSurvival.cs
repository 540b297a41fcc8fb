/*
 * Keeps the last submenu and league index alive across scene loads.
 */
using UnityEngine;

public class MenuSurvival : MonoBehaviour
{
    public enum SubMenuType {None,SingleRace,CareerRace,TimeTrial,League,Tutorial,Shop,DestructionRace,EliminationRace}
	public int LeagueIndex;
	public SubMenuType LastMenu;
	
	void Start()
	{
		DontDestroyOnLoad(gameObject);
	}
}

/*
 * Describes a ship: its prefabs, name, skins and multiplayer difficulty category. It instantiates
 * the single-player or multiplayer prefab, choosing the Chinese variant when the game manager's
 * flag is set and that variant is assigned.
 */
using System;

using UnityEngine;

[System.Serializable]
public class ShipProfile
{
    /// <summary>
    /// A separate enum from the one of the same name in PlayerShipProfile, which also has EXTREME.
    /// </summary>
    public enum MULTIPAYER_DIFF_CATEGORY
    {
        EASY,
        NORMAL,
        HARD
    }
	public GameObject ship;
    public GameObject MultiplayerShip;

    public GameObject shipChina;
    public GameObject MultiplayerShipChina;

    public string shipName;
    public string shipAdditionalName;

    public Texture[] skins;
    public MULTIPAYER_DIFF_CATEGORY multiplayerDiffCategory = MULTIPAYER_DIFF_CATEGORY.EASY;

    public ShipProfile()
    {
    }

    /// <summary>
    /// Read from GameManager on each call.
    /// </summary>
    public bool useChina
    {
        get
        {
            return GameManager.Instance.ChineseShipsModel;
        }
    }
    public GameObject getShipInstance()
    {
        GameObject result = null;

        // A missing China prefab falls back to the standard one, so the variant is optional.
        if (useChina && null != shipChina)
        {
            result = GameObject.Instantiate(shipChina) as GameObject;
        }
        else
        {
            result = GameObject.Instantiate(ship) as GameObject;
        }

        return result;
    }

    public GameObject getMultiplayerShipInstance()
    {
        GameObject result = null;

        if (useChina && null != MultiplayerShipChina)
        {
            result = GameObject.Instantiate(MultiplayerShipChina) as GameObject;
        }
        else
        {
            result = GameObject.Instantiate(MultiplayerShip) as GameObject;
        }

        return result;
    }

}

/*
 * Component exposing a player profile and an array of cup models to other code.
 */
using UnityEngine;

public class DummyGameMenager : MonoBehaviour
{
    public PlayerProfile player;
    public CupModel[] cups;

}

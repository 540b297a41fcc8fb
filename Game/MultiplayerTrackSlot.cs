/*
 * A TrackSlot whose object must also carry a HUDButton component.
 */
using UnityEngine;
[RequireComponent(typeof(HUDButton))]
public class MultiplayerTrackSlot : TrackSlot {
}

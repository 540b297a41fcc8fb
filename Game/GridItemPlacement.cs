/*
 * Stores the grid cell that this item asks for in the gamepad navigation grid.
 */
using UnityEngine;

public class GridItemPlacement : MonoBehaviour {

	public GridItemPosition GridPosition = GridItemPosition.CENTER;

}

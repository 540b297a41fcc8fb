/*
 * Runs for the WorldPaid deployment only. It gives each child with a BoxCollider a UIButtonKeys
 * and arranges them into a 3x3 gamepad grid. Items are first placed by their GridItemPlacement
 * cell, then packed row by row into the leading cells, positioned on a fixed layout and linked to
 * their neighbours, and finally the first cell is selected. The four steps share the grid array
 * and must run in this order.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridItemsGamepadAutocreator : MonoBehaviour 
{
	private UIButtonKeys[,] grid = new UIButtonKeys[3, 3];
	
	void Start () 
	{
		if(GameType.WorldPaid != GameManager.Instance.GameDeployType)
		{
			return;
		}
	
		var boxcolliders = this.transform.GetComponentsInChildren<BoxCollider>();
		List<UIButtonKeys> keys = new List<UIButtonKeys>();
		for(int i=0; i < boxcolliders.Length; ++i)
		{
			UIButtonKeys key = boxcolliders[i].gameObject.AddComponent<UIButtonKeys>();
			keys.Add(key);
		}
		
		PopulateGrid(keys);
		CompressGrid();
		RepositionItemsAndConnect();
		SelectDefaultItem();
	}
	
	void SelectDefaultItem()
	{
		if(null != grid[0, 0])
		{
			UICamera.selectedObject = grid[0, 0].gameObject;
			GameManager.Instance.CurrentModel.RaceRules.Player.Hud.QuickShop.SetDefaultItem(grid[0, 0].GetComponent<QuickShopButton>());
		}
	}
	
	void RepositionItemsAndConnect()
	{
		for(int i=0; i < 3; ++i)
		{
			for(int j=0; j < 3; ++j)
			{
				if(null != grid[i, j])
				{
					Vector3 pos = grid[i, j].transform.localPosition;
					// Columns 0, 1 and 2 sit at x -220, 0 and 220, and rows 0, 1 and 2 at y 95,
					// -30 and -155.
					pos.x = -220 + 220*j;
					pos.y = 95 - 125*i;
					grid[i, j].transform.localPosition = pos;
					
					// pionowo
					int nextIndex = i-1;
					if(nextIndex >= 0)
					{
						grid[i, j].selectOnUp = grid[nextIndex, j];
					}
					nextIndex = i+1;
					if(nextIndex < 3)
					{
						grid[i, j].selectOnDown = grid[nextIndex, j];
					}
					
					// poziomo
					nextIndex = j-1;
					if(nextIndex >= 0)
					{
						grid[i, j].selectOnLeft	= grid[i, nextIndex];
					}
					nextIndex = j+1;
					if(nextIndex < 3)
					{
						grid[i, j].selectOnRight = grid[i, nextIndex];
					}
					
					grid[i, j].notifyHUDButtonOnClickWhenSelection = true;
				}
			}
		}
	}
	
	void CompressGrid()
	{
		List<UIButtonKeys> keys = new List<UIButtonKeys>();
		for(int i=0; i < 3; ++i)
		{
			for(int j=0; j < 3; ++j)
			{
				if(null != grid[i, j])
				{
					keys.Add(grid[i, j]);
					grid[i, j] = null;
				}
			}
		}
		
		for(int i=0; i < keys.Count; ++i)
		{
			int column = i%3;
			// For example, the fifth item (i=4) lands at row 1, column 1.
			int row = i/3;
			grid[row, column] = keys[i];
		}
	}
	
	void PopulateGrid(List<UIButtonKeys> keys)
	{
		for(int i=0; i < 3; ++i)
		{
			for(int j=0; j < 3; ++j)
			{
				grid[i, j] = null;
			}
		}

		for(int i=0; i < keys.Count; ++i)
		{
			GridItemPlacement pos = keys[i].GetComponent<GridItemPlacement>();
			// For example, enum value 5 maps to row 1, column 2. Items that share a cell overwrite
			// each other, so the later one replaces the earlier.
			int column = (int)pos.GridPosition%3;
			int row = (int)pos.GridPosition/3;
			grid[row, column] = keys[i];
		}
	}
}

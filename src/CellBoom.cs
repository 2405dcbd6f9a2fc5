using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pass-through cell: a bullet entering it removes the blocks of the eight cells around it, and the
/// cell is removed.
/// </summary>
public class CellBoom : Cell
{
    protected override void OnCollideWithBullet()
    {
        var cells = CellsManager.Instance.GetCells();
        for (int row = Row - 1; row <= Row + 1; row++)
        {
            for (int col = Col - 1; col <= Col + 1; col++)
            {
                // Only blocks inside the 9x7 board; other cell types are left alone.
                if (row >= 0 && row < Configration.CellRow && col >= 0 && col < Configration.CellCol && cells[row][col] is CellBlock)
                {
                    ((CellBlock)cells[row][col]).DecreaseAllBlood(false);
                }
            }
        }
        AudioManager.Instance.PlayBoom();
        CellsManager.Instance.destroyCell(this);
    }

    public override void OnNextLevel()
    {
        MoveDownOrRemove();
    }

    public static void generateNewCell(GameObject prefab, List<List<Cell>> cells)
    {
        SpawnInFirstRow(prefab, cells, Configration.GenerateChanceBoom);
    }
}

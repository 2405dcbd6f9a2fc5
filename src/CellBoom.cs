using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pass-through cell: a bullet entering it removes the blocks of the eight cells around it, and the
/// cell is removed.
/// </summary>
public class CellBoom : Cell
{
    private bool shooted = false;

    public void Init(int lRow, int lCol)
    {
        Row = lRow;
        Col = lCol;
        // Pooled objects are reused, so the flag is cleared on every Init.
        shooted = false;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        OnCollideWithBullet();
    }

    protected override void OnCollideWithBullet()
    {
        // Several bullets may enter before the cell is recycled.
        if (shooted)
        {
            return;
        }
        shooted = true;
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
        // Row 8 is the last row: the cell is removed instead of moving down.
        if (Row >= 8)
        {
            CellsManager.Instance.destroyCell(this);
        }
        else
        {
            movingToNextRow = true;
            Row++;
        }
    }

    public static void generateNewCell(GameObject prefab, List<List<Cell>> cells)
    {
        List<int> indexs = CellsManager.GetEmptyCellIndexsForRow(cells[0]);
        if (indexs.Count > 0 && RandomChance(Configration.GenerateChanceBoom))
        {
            int index = indexs[UnityEngine.Random.Range(0, indexs.Count)];
            GameObject go = ObjectPool.Instance.Spwan(prefab, CellsManager.Instance.GetCellPosition(0, index), Quaternion.identity);
            CellBoom newCell = go.GetComponent<CellBoom>();
            newCell.Init(0, index);
            cells[0][index] = newCell;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pass-through cell: a bullet entering it gives the player one coin, and the cell is removed.
/// </summary>
public class CellNewCoin : Cell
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
        GameManager.Instance.IncreaseCoin();
        AudioManager.Instance.PlayCoin();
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
        if (indexs.Count > 0 && RandomChance(Configration.GenerateChanceNewCoin))
        {
            int index = indexs[UnityEngine.Random.Range(0, indexs.Count)];
            GameObject go = ObjectPool.Instance.Spwan(prefab, CellsManager.Instance.GetCellPosition(0, index), Quaternion.identity);
            CellNewCoin newCell = go.GetComponent<CellNewCoin>();
            newCell.Init(0, index);
            cells[0][index] = newCell;
        }
    }
}

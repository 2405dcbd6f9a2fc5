using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pass-through cell that swallows bullets: each one is lost to the player and takes one of the
/// hole's blood; at zero the hole is removed.
/// </summary>
public class CellBlackHole : Cell
{
    private const int START_BLOOD = 3;

    private int blood;

    public void Init(int lRow, int lCol, int lBlood)
    {
        Row = lRow;
        Col = lCol;
        blood = lBlood;
    }

    public int GetBlood()
    {
        return blood;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        GameObject bullet = coll.gameObject;
        // A removed hole, or a bullet already swallowed in this step, counts no more.
        if (blood <= 0 || !bullet.activeSelf || bullet.GetComponent<Bullet>() == null)
        {
            return;
        }
        ObjectPool.Instance.Recycle(bullet);
        OnCollideWithBullet();
        // Last, since losing the last bullet may end the round or the game.
        Cannon.Instance.decreaseBullet();
    }

    protected override void OnCollideWithBullet()
    {
        blood--;
        if (blood <= 0)
        {
            CellsManager.Instance.destroyCell(this);
        }
    }

    public override void OnNextLevel()
    {
        MoveDownOrRemove();
    }

    /// <summary>
    /// With GenerateChanceBlackHole (0 unless remote settings turn it on), a hole with 3 blood in a
    /// random empty cell outside the last row.
    /// </summary>
    public static void generateNewCell(GameObject prefab, List<List<Cell>> cells)
    {
        if (!RandomChance(Configration.GenerateChanceBlackHole))
        {
            return;
        }
        // x is the row, y the column.
        List<Vector2> emptyCells = CellsManager.GetAllEmptyCells(cells);
        emptyCells.RemoveAll(cell => cell.x >= 8);
        if (emptyCells.Count == 0)
        {
            return;
        }
        Vector2 pos = emptyCells[UnityEngine.Random.Range(0, emptyCells.Count)];
        int row = (int)pos.x;
        int col = (int)pos.y;
        GameObject go = ObjectPool.Instance.Spawn(prefab, CellsManager.Instance.GetCellPosition(row, col), Quaternion.identity);
        CellBlackHole newCell = go.GetComponent<CellBlackHole>();
        newCell.Init(row, col, START_BLOOD);
        cells[row][col] = newCell;
    }
}

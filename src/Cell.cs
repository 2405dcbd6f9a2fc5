using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every cell of the 9x7 board. CellsManager keeps Row and Col; a cell told to go to the next
/// row slides to its new position in Update.
/// </summary>
public abstract class Cell : MonoBehaviour
{
    public int Row { get; set; }
    public int Col { get; set; }

    protected bool movingToNextRow;

    /// <summary>
    /// Set by the first bullet that enters a pass-through cell; several may enter before it is recycled.
    /// </summary>
    private bool shooted;

    /// <summary>
    /// A pass-through cell at its place; pooled objects are reused, so the flag is cleared here.
    /// </summary>
    public void Init(int lRow, int lCol)
    {
        Row = lRow;
        Col = lCol;
        shooted = false;
    }

    protected virtual void Update()
    {
        if (movingToNextRow)
        {
            // CellsManager.GetCellMoveTime waits one row height / CellMoveSpeed for this slide.
            Vector3 target = CellsManager.Instance.GetCellPosition(Row, Col);
            transform.position = Vector3.MoveTowards(transform.position, target, Configration.CellMoveSpeed * Time.deltaTime);
            if (transform.position == target)
            {
                movingToNextRow = false;
            }
        }
    }

    /// <summary>
    /// Called by CellsManager.MoveCellsDown once a round: move one row down or remove the cell.
    /// </summary>
    public abstract void OnNextLevel();

    protected abstract void OnCollideWithBullet();

    /// <summary>
    /// The pass-through cells (new bullet, coin, boom): only the first bullet that enters counts.
    /// </summary>
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (shooted)
        {
            return;
        }
        shooted = true;
        OnCollideWithBullet();
    }

    /// <summary>
    /// The pass-through cells' next level, as CellSuperLaser's: row 8 is the last row, so the cell is
    /// removed there instead of moving down.
    /// </summary>
    protected void MoveDownOrRemove()
    {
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

    /// <summary>
    /// With the chance, one cell of the prefab in a random empty column of row 0.
    /// </summary>
    protected static void SpawnInFirstRow(GameObject prefab, List<List<Cell>> cells, float chance)
    {
        List<int> indexs = CellsManager.GetEmptyCellIndexsForRow(cells[0]);
        if (indexs.Count > 0 && RandomChance(chance))
        {
            int index = indexs[UnityEngine.Random.Range(0, indexs.Count)];
            GameObject go = ObjectPool.Instance.Spawn(prefab, CellsManager.Instance.GetCellPosition(0, index), Quaternion.identity);
            Cell newCell = go.GetComponent<Cell>();
            newCell.Init(0, index);
            cells[0][index] = newCell;
        }
    }

    /// <summary>
    /// The generators' rule: a chance c is 1 in (int)(1 / c); zero never happens.
    /// </summary>
    protected static bool RandomChance(float chance)
    {
        return chance != 0 && UnityEngine.Random.Range(1, (int)(1 / chance) + 1) == 1;
    }
}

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
    /// The generators' rule: a chance c is 1 in (int)(1 / c); zero never happens.
    /// </summary>
    protected static bool RandomChance(float chance)
    {
        return chance != 0 && UnityEngine.Random.Range(1, (int)(1 / chance) + 1) == 1;
    }
}

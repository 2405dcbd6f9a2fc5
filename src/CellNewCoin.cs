using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pass-through cell: a bullet entering it gives the player one coin, and the cell is removed.
/// </summary>
public class CellNewCoin : Cell
{
    protected override void OnCollideWithBullet()
    {
        GameManager.Instance.IncreaseCoin();
        AudioManager.Instance.PlayCoin();
        CellsManager.Instance.destroyCell(this);
    }

    public override void OnNextLevel()
    {
        MoveDownOrRemove();
    }

    public static void generateNewCell(GameObject prefab, List<List<Cell>> cells)
    {
        SpawnInFirstRow(prefab, cells, Configration.GenerateChanceNewCoin);
    }
}

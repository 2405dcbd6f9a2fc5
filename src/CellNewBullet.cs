using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pass-through cell: a bullet entering it sends a new bullet flying to the cannon (+1 bullet), and
/// the cell is removed.
/// </summary>
public class CellNewBullet : Cell
{
    // The prefab with the NewBullet script.
    public GameObject NewBulletPrefab;

    protected override void OnCollideWithBullet()
    {
        AudioManager.Instance.PlayBulletAdd();
        GameObject go = ObjectPool.Instance.Spawn(NewBulletPrefab, transform.position, Quaternion.identity);
        go.GetComponent<NewBullet>().MoveToCannon();
        CellsManager.Instance.destroyCell(this);
    }

    public override void OnNextLevel()
    {
        MoveDownOrRemove();
    }

    public static void generateNewCell(GameObject prefab, List<List<Cell>> cells)
    {
        SpawnInFirstRow(prefab, cells, Configration.GenerateChanceNewBullet);
    }
}

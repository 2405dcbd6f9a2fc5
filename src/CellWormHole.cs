/*
 * A paired grid cell that teleports bullets. A bullet entering one hole moves to the same offset
 * beside the partner hole, pushed a little further along its path. From a set round onward,
 * generateNewCell places both holes of a pair at once, in empty rows at least four rows apart, and
 * links each hole to the other. Each hole is destroyed on its next OnNextLevel.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class CellWormHole : Cell
{
    /// <summary>
    /// Once a bullet has entered holes more than this many times, each further entry bends its path
    /// instead of raising the counter.
    /// </summary>
    private const int MAX_ENTER_TIME = 4;

    private CellWormHole anotherWormHole;

    public CellWormHole()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public override void OnNextLevel()
    {
        CellsManager.Instance.destroyCell(this);
        Debug.Log("CellWormHole OnNextLevel: Row" + Row + "Col " + Col);
    }

    public void Init(int lRow, int lCol)
    {
        Row = lRow;
        Col = lCol;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        Debug.Log("OnTriggerEnter2D: hole id:" + gameObject.GetInstanceID() + " bullet: " + coll.gameObject.GetInstanceID() + " position: " + coll.gameObject.transform.position);
        // The colliding object is expected to carry both a Bullet and a Rigidbody2D.
        Bullet script = coll.gameObject.GetComponent<Bullet>();
        Rigidbody2D r = coll.gameObject.GetComponent<Rigidbody2D>();

        if (script.EnterWormHoleTimes > MAX_ENTER_TIME) { // this may cause endless loop
            Debug.Log("连续进洞，添加偏移量");
            // 如果连续进入洞口，y轴方向加上负offset
            Vector2 dir = new Vector2(r.velocity.x, r.velocity.y).normalized;
            // Adds BulletSpeedOffset to the y of the unit direction and rescales to BulletSpeed.
            // For a direction of (0.6, 0.8), y becomes 0, the new direction is (1, 0) and the
            // velocity is (18, 0).
            Vector2 newdir = new Vector2( dir.x , dir.y + Configration.BulletSpeedOffset).normalized;
            r.velocity = newdir * Configration.BulletSpeed;
        }else {
            script.EnterWormHoleTimes++;
        }

        // This runs after the velocity change above, so the exit offset follows the bent
        // direction. A bullet already inside a wormhole is not moved again.
        if (!script.IsInWormHole())
        {
            Vector2 offset = r.velocity.normalized * Cannon.Instance.GetBulletRadius() * 2;
            // Keeps the bullet's position relative to this hole when placing it at the partner,
            // then adds two bullet radii along its direction of travel.
            Vector3 targetPosition = coll.gameObject.transform.position + (anotherWormHole.gameObject.transform.position - gameObject.transform.position) + new Vector3(offset.x, offset.y, 0);
            Debug.Log("OnTriggerEnter2D go into : hole id:" + gameObject.GetInstanceID() + " bullet: " + coll.gameObject.GetInstanceID() + " position: " + coll.gameObject.transform.position);
            script.GoIntoWormHole(targetPosition);
        }

    }

    void OnTriggerExit2D(Collider2D coll)
    {
    }

    protected override void OnCollideWithBullet()
    {

    }
    private static int MIN_ROW = 4;

    public static void generateNewCell(GameObject prefab, List<List<Cell>> cells)
    {
        if (GameManager.Instance.CurrentRound < Configration.GenerateStartLevelWormHole)
        {
            return ;
        }

        // Each entry lists one row's empty slots, with x as the row and y as the column, as read
        // below.
        List<List<Vector2>> emptyCells = CellsManager.GetAllEmptyCellsByRow(cells);
        if (emptyCells.Count > 0)
        {
            // delete tail
            if (emptyCells[emptyCells.Count - 1][0].x == 8)
            {
                emptyCells.RemoveAt(emptyCells.Count - 1);
            }
            // at least 2 line
            if (emptyCells.Count >= 2)
            {
                // must make sure 2 worm hole row diff >= 4row
                if (emptyCells[emptyCells.Count - 1][0].x - emptyCells[0][0].x >= CellWormHole.MIN_ROW)
                {
                    // must at least one cell which distance > 4
                    int minIndex = (int)emptyCells[emptyCells.Count - 1][0].x - CellWormHole.MIN_ROW;
                    List<int> candidateIndexs = new List<int>();

                    for (int i = 0; i < emptyCells.Count; i++)
                    {
                        if (emptyCells[i][0].x <= minIndex)
                        {
                            candidateIndexs.Add(i);
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (Configration.GenerateChanceWormHole != 0 && UnityEngine.Random.Range(1, (int)(1 / Configration.GenerateChanceWormHole) + 1) == 1)
                    {
                        int index1 = candidateIndexs[UnityEngine.Random.Range(0, candidateIndexs.Count)];

                        int y1 = (int)emptyCells[index1][0].x;
                        int x1 = (int)emptyCells[index1][UnityEngine.Random.Range(0, emptyCells[index1].Count)].y;
                        GameObject go1 = ObjectPool.Instance.Spawn(prefab, CellsManager.Instance.GetCellPosition(y1, x1), Quaternion.identity);
                        CellWormHole newCell1 = go1.GetComponent<CellWormHole>();
                        newCell1.Init(y1, x1);
                        cells[y1][x1] = newCell1;
                        Debug.Log("generateNewCell _cellWormHole1: " + newCell1.Row + "" + newCell1.Col);

                        List<int> allIndexes = new List<int>();
                        // The list holds only the last empty row, so the second hole always goes
                        // there and the first hole lies at least MIN_ROW rows above it.
                        allIndexes.Add(emptyCells.Count - 1);
                        
                        int index2 = allIndexes[UnityEngine.Random.Range(0, allIndexes.Count)];
                        int y2 = (int)emptyCells[index2][0].x;
                        Debug.Log("x2: " + y2);
                        int x2 = (int)emptyCells[index2][UnityEngine.Random.Range(0, emptyCells[index2].Count)].y;
                        Debug.Log("x2: " + y2 + " y2: " + x2);
                        GameObject go2 = ObjectPool.Instance.Spawn(prefab, CellsManager.Instance.GetCellPosition(y2, x2), Quaternion.identity);
                        CellWormHole newCell2 = go2.GetComponent<CellWormHole>();
                        newCell2.Init(y2, x2);
                        cells[y2][x2] = newCell2;
                        Debug.Log("generateNewCell _cellWormHoleSecond: " + newCell2.Row + "" + newCell2.Col);

                        // Both links are set so that either hole can send bullets to the other.
                        newCell1.SetAnotherWormHole(newCell2);
                        newCell2.SetAnotherWormHole(newCell1);
                    }
                }
            }
        }
    }

    public CellWormHole GetAnotherWormHole()
    {
        return anotherWormHole;
    }

    public void SetAnotherWormHole(CellWormHole anotherWormHole)
    {
        this.anotherWormHole = anotherWormHole;
    }
}

/*
 * A grid cell that, when hit, sweeps its whole row or column and takes blood from the blocks in
 * that line. generateNewCell may drop one into a random free slot of the top row, and Init sets
 * its position and orientation. OnNextLevel moves it down one row each round. The first trigger
 * contact fires the sweep, after which the cell removes itself through CellsManager.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class CellSuperLaser : Cell
{
    public GameObject particle;

    private bool isHorizontal;
    private bool shooted = false;

    private SpriteRenderer spriteRenderer;
    public CellSuperLaser()
    {
    }

    // Use this for initialization
    void Awake()
    {
        // Init writes to this renderer, so Awake must have run before Init is called.
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
    }

    void Start()
    {
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Any trigger contact counts as a bullet hit; the collider is not inspected.
    /// </summary>
    void OnTriggerEnter2D(Collider2D coll)
    {
        OnCollideWithBullet();
    }

    public void Init(int lRow, int lCol, bool lIsHorizontal)
    {
        Row = lRow;
        Col = lCol;
        // Clears the hit flag, since generateNewCell reuses pooled objects through ObjectPool.
        shooted = false;
        isHorizontal = lIsHorizontal;
        if (lIsHorizontal == true)
        {
            spriteRenderer.sprite = CellResourceManager.Instance.SpriteSuperLaserHor;
        }
        else
        {
            spriteRenderer.sprite = CellResourceManager.Instance.SpriteSuperLaserVer;
        }
    }

    public override void OnNextLevel()
    {

        // Row 8 is the last row of the nine-row grid, so a cell already there, or one already
        // fired, is destroyed instead of moving down.
        if (Row >= 8 || shooted == true)
        {
            CellsManager.Instance.destroyCell(this);
        }
        else
        {
            movingToNextRow = true;
            Row++;
            Debug.Log("CellSuperLaser OnNextLevel: Row" + Row + "Col " + Col);
        }
    }

    protected override void OnCollideWithBullet()
    {
        // The particle is rotated 0 degrees for a horizontal sweep and 90 for a vertical one. The
        // horizontal loop walks all 7 columns of Row, and the vertical loop walks all 9 rows of
        // Col.
        shooted = true;
        var cells = CellsManager.Instance.GetCells();
        Quaternion rotation = Quaternion.identity;

        if (isHorizontal == true)
        {
            rotation.eulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            rotation.eulerAngles = new Vector3(0, 0, 90);
        }
        ObjectPool.Instance.Spawn(particle, transform.position, rotation);
        if (isHorizontal == true)
        {
            // Only CellBlock cells lose blood; other cell types in the line are left alone.
            for (int i = 0; i < Configration.CellCol; ++i)
            {
                if (cells[Row][i] != null)
                {
                    if (cells[Row][i] is CellBlock)
                    {
                        ((CellBlock)cells[Row][i]).DecreaseAllBlood(true);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < Configration.CellRow; ++i)
            {
                var cell = cells[i][Col];
                if (cell != null)
                {
                    if (cell is CellBlock)
                    {
                        ((CellBlock)cells[i][Col]).DecreaseAllBlood(true);
                    }
                }
            }
        }

        CellsManager.Instance.destroyCell(this);
        AudioManager.Instance.PlayLaser();
    }

    public static void generateNewCell(GameObject prefab, List<List<Cell>> cells)
    {
        List<int> indexs = CellsManager.GetEmptyCellIndexsForRow(cells[0]);
        if (indexs.Count > 0)
        {
            // Random.Range on ints excludes the upper bound, so Range(1, N + 1) draws 1 to N and
            // the test passes once in N draws; a chance of 0.25 gives N = 4. A chance of 0 skips
            // the draw, and a full top row spawns nothing.
            if (Configration.GenerateChanceSuperLaser != 0 && UnityEngine.Random.Range(1, (int)(1 / Configration.GenerateChanceSuperLaser) + 1) == 1)
            {
                int index = indexs[UnityEngine.Random.Range(0, indexs.Count)];
                GameObject go = ObjectPool.Instance.Spawn(prefab, CellsManager.Instance.GetCellPosition(0, index), Quaternion.identity);
                CellSuperLaser newCell = go.GetComponent<CellSuperLaser>();
                // Range(1, 3) yields 1 or 2, so the two orientations are equally likely.
                newCell.Init(0, index, (UnityEngine.Random.Range(1, 3)) == 1);
                cells[0][index] = newCell;
                Debug.Log("generateNewCell _cellNewCoin: " + newCell.Row + "" + newCell.Col);
            }
        }
    }

    public bool IsHorizontal()
    {
        return isHorizontal;
    }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Solid block that bullets bounce off. Each hit takes one blood; at zero the block is removed.
/// Its number, sprite and colour follow its blood.
/// </summary>
public class CellBlock : Cell
{
    private int blood;

    private SpriteRenderer spriteRenderer;
    private Text bloodText;

    void Awake()
    {
        // Cached in Awake because Init runs right after ObjectPool spawns the object.
        spriteRenderer = GetComponent<SpriteRenderer>();
        bloodText = transform.Find("Text").GetComponent<Text>();
    }

    public void Init(int lRow, int lCol, int lBlood)
    {
        Row = lRow;
        Col = lCol;
        blood = lBlood;
        RefreshView();
    }

    public int GetBlood()
    {
        return blood;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        Bullet bullet = coll.gameObject.GetComponent<Bullet>();
        // Several bullets may hit in the step that removes the block.
        if (bullet == null || blood <= 0)
        {
            return;
        }
        // A block hit breaks the bullet's edge and worm hole loops.
        bullet.clearLastCollideWithEdge();
        bullet.clearLastCollideWithWormHole();
        AudioManager.Instance.PlayCollision();
        OnCollideWithBullet();
    }

    protected override void OnCollideWithBullet()
    {
        TakeBlood(1);
    }

    /// <summary>
    /// Takes all blood, so the block is removed (boom and super laser).
    /// </summary>
    public void DecreaseAllBlood(bool playSound)
    {
        if (blood <= 0)
        {
            return;
        }
        if (playSound)
        {
            AudioManager.Instance.PlayCollision();
        }
        TakeBlood(blood);
    }

    private void TakeBlood(int amount)
    {
        blood -= amount;
        if (blood <= 0)
        {
            blood = 0;
            CellsManager.Instance.destroyCell(this);
        }
        else
        {
            RefreshView();
        }
    }

    private void RefreshView()
    {
        bloodText.text = blood.ToString();
        spriteRenderer.sprite = CellResourceManager.Instance.GetSprite(blood);
        spriteRenderer.color = CellResourceManager.Instance.GetColor(blood);
    }

    public override void OnNextLevel()
    {
        // A block never passes row 7: CellsManager ends the game first.
        Row++;
        movingToNextRow = true;
    }

    /// <summary>
    /// Fills row 0: each empty column gets a block with GenerateChanceBlock, at most
    /// GenerateChanceBlockCellCount of them and at least one. Blood is the round, sometimes doubled.
    /// </summary>
    public static void generateNewCell(GameObject prefab, List<List<Cell>> cells)
    {
        List<int> indexs = CellsManager.GetEmptyCellIndexsForRow(cells[0]);
        if (indexs.Count == 0)
        {
            return;
        }
        int maxCount = (int)Configration.GenerateChanceBlockCellCount;
        int count = 0;
        // Columns are tried in random order so the cap favours no side.
        List<int> rest = new List<int>(indexs);
        while (rest.Count > 0 && count < maxCount)
        {
            int i = UnityEngine.Random.Range(0, rest.Count);
            int col = rest[i];
            rest.RemoveAt(i);
            if (RandomChance(Configration.GenerateChanceBlock))
            {
                Spawn(prefab, cells, col);
                count++;
            }
        }
        if (count == 0)
        {
            Spawn(prefab, cells, indexs[UnityEngine.Random.Range(0, indexs.Count)]);
        }
    }

    private static void Spawn(GameObject prefab, List<List<Cell>> cells, int col)
    {
        int blood = GameManager.Instance.CurrentRound;
        if (RandomChance(Configration.GenerateChanceBlockDoubleBlood))
        {
            blood *= 2;
        }
        GameObject go = ObjectPool.Instance.Spawn(prefab, CellsManager.Instance.GetCellPosition(0, col), Quaternion.identity);
        CellBlock newCell = go.GetComponent<CellBlock>();
        newCell.Init(0, col, blood);
        cells[0][col] = newCell;
    }
}

/*
 * Loads the cell sprites and tint colours once, when the lazily created shared instance is first
 * used, and maps a cell's blood value to one of eight tiers. GetSprite and GetColor use the same
 * thresholds, so a given blood value picks the sprite and colour at the same index. The two laser
 * sprites are kept apart for CellSuperLaser.
 */
using System.Collections.Generic;
using UnityEngine;

public class CellResourceManager
{
    private static CellResourceManager instance;

    private List<Sprite> normalSprites = new List<Sprite>();

    private List<Color> normalColors = new List<Color>();

    private CellResourceManager ()
    {
        // Sprites and colours are added in the same order, square1 with the first colour and so
        // on, so index n means the same tier in both lists.
        normalSprites.Add(Resources.Load<Sprite>("Image/square1"));
        normalSprites.Add(Resources.Load<Sprite>("Image/square2"));
        normalSprites.Add(Resources.Load<Sprite>("Image/square3"));
        normalSprites.Add(Resources.Load<Sprite>("Image/square4"));
        normalSprites.Add(Resources.Load<Sprite>("Image/square5"));
        normalSprites.Add(Resources.Load<Sprite>("Image/square6"));
        normalSprites.Add(Resources.Load<Sprite>("Image/square7"));
        normalSprites.Add(Resources.Load<Sprite>("Image/square8"));

        addColorToList("#f1ff19", normalColors);
        addColorToList("#ffa019", normalColors);
        addColorToList("#34fe5d", normalColors);
        addColorToList("#2ff6fd", normalColors);
        addColorToList("#99abff", normalColors);
        addColorToList("#c87aff", normalColors);
        addColorToList("#ff3dcb", normalColors);
        addColorToList("#ff3d3d", normalColors);

        SpriteSuperLaserHor = Resources.Load<Sprite>("Image/p_laserx");
        SpriteSuperLaserVer = Resources.Load<Sprite>("Image/p-lasery");
    }
    public static CellResourceManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CellResourceManager();
            }
            return instance;
        }

    }

    public Sprite SpriteSuperLaserHor
    {
        get;
        set;
    }

    public Sprite SpriteSuperLaserVer
    {
        get;
        set;
    }

    /// <summary>
    /// The parse result is ignored, so each call adds exactly one entry whether or not the string
    /// parses, which keeps the colour list aligned with the sprites.
    /// </summary>
    private void addColorToList(string hexColor, List<Color> colors)
    {
        Color color = new Color();
        ColorUtility.TryParseHtmlString(hexColor, out color);
        colors.Add(color);
    }

    /// <summary>
    /// Tier upper bounds are 4, 12, 28, 44, 76, 140 and 268, checked top to bottom. For example,
    /// blood 50 fails 4, 12, 28 and 44 and matches 76, giving index 4. Zero or negative blood falls
    /// into index 0, and anything above 268 into index 7.
    /// </summary>
    public Sprite GetSprite(int blood)
    {

        if (blood <= 4)
        {
            return normalSprites[0];
        }
        else if (blood <= 12)
        {
            return normalSprites[1];
        }
        else if (blood <= 28)
        {
            return normalSprites[2];
        }
        else if (blood <= 44)
        {
            return normalSprites[3];
        }
        else if (blood <= 76)
        {
            return normalSprites[4];
        }
        else if (blood <= 140)
        {
            return normalSprites[5];
        }
        else if (blood <= 268)
        {
            return normalSprites[6];
        }
        else
        {
            return normalSprites[7];
        }
    }

    public Color GetColor(int blood)
    {
        if (blood <= 4)
        {
            return normalColors[0];
        }
        else if (blood <= 12)
        {
            return normalColors[1];
        }
        else if (blood <= 28)
        {
            return normalColors[2];
        }
        else if (blood <= 44)
        {
            return normalColors[3];
        }
        else if (blood <= 76)
        {
            return normalColors[4];
        }
        else if (blood <= 140)
        {
            return normalColors[5];
        }
        else if (blood <= 268)
        {
            return normalColors[6];
        }
        else
        {
            return normalColors[7];
        }
    }

    /// <summary>
    /// Counts the sprite list, which holds eight entries, the same as the colour list.
    /// </summary>
    public int GetColorCount()
    {
        return normalSprites.Count;
    }
}

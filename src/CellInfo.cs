using System;

/// <summary>
/// Serializable position of a saved cell.
/// </summary>
[Serializable]
public class CellInfo
{
    public int Row;
    public int Col;
}

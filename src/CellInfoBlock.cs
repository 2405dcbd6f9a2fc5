using System;

/// <summary>
/// Serializable cell info that also records a block's blood.
/// </summary>
[Serializable]
public class CellInfoBlock : CellInfo
{
    public int Blood;
}

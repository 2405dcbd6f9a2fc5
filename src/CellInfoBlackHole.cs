using System;

/// <summary>
/// Serializable cell info that also records a black hole's remaining blood.
/// </summary>
[Serializable]
public class CellInfoBlackHole : CellInfo
{
    public int Blood;
}

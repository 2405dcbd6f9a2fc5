/*
 * Serializable cell data extended with the super laser's orientation flag.
 */
using System;

[Serializable]
public class CellInfoSuperLaser : CellInfo
{
    public bool IsHorizontal;
    public CellInfoSuperLaser()
    {
    }
}

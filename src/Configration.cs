/*
 * Holds fixed gameplay constants alongside static tunables. ConfigrationRemote overwrites the
 * static, non-const fields at runtime, while the const values stay fixed.
 */
using UnityEngine;

public class Configration
{
    public const float GroundYAuxMax = 0.15F;
    public const float GroundYAuxMin = 0.12F;
    /// <summary>
    /// The grid is 9 rows by 7 columns.
    /// </summary>
    public const int CellRow = 9;
    public const int CellCol = 7;
    public const float CellMargin = 0.1f;
    public const int ContinueRow = 3;



    public const float CellMoveSpeed = 2;

    /// <summary>
    /// CellWormHole adds this to the y of a bullet's unit direction once the bullet has passed
    /// through holes too many times.
    /// </summary>
    public const float BulletSpeedOffset = -0.8f;
    public const float BulletSpeed = 18;
    public const int BulletShootDeta = 6;
    public const float BulletMoveToShootSpeed = 7;

    public const float NewBulletAcceleration = 30;

    public const float CannonToShootSpeed = 8;
    public const float CannonRotateSpeed = 4;
    public const float CannonMinAngle = 8;

    public static float GenerateChanceBlackHole = 0;

    public const float SpeedUp = 4;
    public const float SpeedUpShowTime = 4;

    public static float GenerateChanceBlockCellCount = 6;
    public static float GenerateChanceBlock = 0.4f;
    public static float GenerateChanceBlockDoubleBlood = 0.25f;
    public static float GenerateChanceNewBullet = 1f;
    /// <summary>
    /// In the spawn code, a chance p passes once in (int)(1 / p) draws, and 0 disables spawning.
    /// </summary>
    public static float GenerateChanceSuperLaser = 0.1f;
    public static float GenerateChanceNewCoin = 0.2f;
    public static float GenerateChanceBoom = 0.1f;
    public static float GenerateChanceWormHole = 0.1f;

    public static int GenerateStartLevelWormHole = 11;

    public const int ShowRateLevel = 20;
}

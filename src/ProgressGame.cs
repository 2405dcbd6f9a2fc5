/*
 * Serializable save of the cannon shoot position, the bullet count and the current round.
 */
using UnityEngine;

[System.Serializable]
public class ProgressGame {
	public Vector2 shootPos;
	public int bulletCount;

	public int currentLevel;
}

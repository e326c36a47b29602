/*
 * Serializable save record with 46-slot per-level arrays, a fail counter and a purchase flag.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GameStats {

	public int totalNumberOfStars;
	public int[] numberOfStars = new int[46];
	public int[] completionTime = new int[46];
	public int[] levelStatus = new int[46];
	public int failCount = 1;
	public bool isInappDone;
}

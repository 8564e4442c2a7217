using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places copies of the level prefab a fixed width apart, a few ahead of the player, and keeps the
/// waypoint that a continue returns to.
/// </summary>
public class LevelGenerator : UnitySingleton<LevelGenerator>
{
	public GameObject levelPrefab;
	public GameObject highScoreMarker;
	public float levelWidth = 10;
	public int levelsAhead = 3;
	public Vector3 waypoint;

	List<GameObject> levels = new List<GameObject>();

	public void StartGame()
	{
		waypoint = transform.position;
		for (int i = 0; i < levelsAhead; i++)
			PlaceLevel();
	}

	public void AddLevel(int score, bool isNewHighscore)
	{
		waypoint = levels[score - 1].transform.position;
		PlaceLevel();

		if (isNewHighscore)
		{
			highScoreMarker.transform.position = waypoint;
			highScoreMarker.SetActive(true);
		}
	}

	public void RestartFromWaypoint()
	{
		GameController.instance.player.transform.position = waypoint;
	}

	public void Restart()
	{
		foreach (GameObject level in levels)
			Destroy(level);
		levels.Clear();
		StartGame();
		RestartFromWaypoint();
	}

	// Level n stands n + 1 widths past the start.
	void PlaceLevel()
	{
		GameObject level = (GameObject)Instantiate(levelPrefab);
		level.transform.position = transform.position + new Vector3((levels.Count + 1) * levelWidth, 0, 0);
		level.SetActive(true);
		levels.Add(level);
	}
}

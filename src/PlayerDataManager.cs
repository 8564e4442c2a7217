/*
 * Keeps the player's saved data as XML in the persistent data folder, read by Load and written
 * whole by Save. The connect and rate prompts are kept as PlayerPrefs flags that count as on until
 * they are set to 0.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Loads and saves the player data, keeps the prompt flags and the friends' scores.
/// </summary>
public class PlayerDataManager : UnitySingleton<PlayerDataManager>
{
	const string CONNECT_SUGGEST = "ConnectSuggest";
	const string RATE_ME = "RateMe";

	public PlayerData playerData = new PlayerData();
	public List<long> friendsScores;

	static string path { get { return Path.Combine(Application.persistentDataPath, "PlayerData.xml"); } }

	public void Load()
	{
		if (File.Exists(path))
		{
			using (FileStream stream = File.OpenRead(path))
				playerData = (PlayerData)new XmlSerializer(typeof(PlayerData)).Deserialize(stream);
		}
		// Set after any deserializing, because isLoaded is not written to the file; with no file,
		// the current data is kept and still counts as loaded.
		playerData.isLoaded = true;
	}

	public void Save(PlayerData data)
	{
		using (FileStream stream = File.Create(path))
			new XmlSerializer(typeof(PlayerData)).Serialize(stream, data);
	}

	public static bool IsConnectSuggest()
	{
		return PlayerPrefs.GetInt(CONNECT_SUGGEST, 1) == 1;
	}

	public static void SetConnectSuggest(bool suggest)
	{
		PlayerPrefs.SetInt(CONNECT_SUGGEST, suggest ? 1 : 0);
	}

	public static bool IsRateMe()
	{
		return PlayerPrefs.GetInt(RATE_ME, 1) == 1;
	}

	public void LoadFriendsScore()
	{
		friendsScores = SA_Singleton<GooglePlayManager>.instance.LoadScores(GameController.LB_TOP_SCORES);
	}
}

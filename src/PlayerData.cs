using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// What is saved of the player between runs.
/// </summary>
public class PlayerData
{
	public int selectedCharacter;
	public int highScore;
	public int timesPlayed;
	public int giftsClaimed;
	public int coins;
	public bool isGooglePlay;

	[XmlIgnore]
	public bool isLoaded;

	public void AddCoins(int amount)
	{
		coins += amount;
	}

	public static bool IsMute()
	{
		return PlayerPrefs.GetInt("Mute") == 1;
	}
}

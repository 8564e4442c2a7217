using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screens around a run: tutorial, continue and rate-me panels, the best score and coin
/// texts, the character choice and the Google Play sign-in.
/// </summary>
public class InterfaceController : UnitySingleton<InterfaceController>
{
	public GameObject cameraBackground;
	public GameObject tutorial;
	public GameObject continuePanel;
	public GameObject rateMePanel;
	public Text highScoreText;
	public Text coinsText;

	private PlayerData playerData { get { return PlayerDataManager.instance.playerData; } }

	// A locked character changes nothing.
	public void ChooseCharacter(Character character)
	{
		if (character.locked)
			return;

		foreach (Character c in CharacterSelectionController.instance.characters)
			c.selected = c.Equals(character);
		playerData.selectedCharacter = character.id;
		PlayerDataManager.instance.Save(playerData);
	}

	public void ShowTutorial(bool show)
	{
		tutorial.SetActive(show);
	}

	public void UpdateHighScore()
	{
		highScoreText.text = playerData.highScore.ToString();
	}

	public void UpdateCoins()
	{
		coinsText.text = playerData.coins.ToString();
	}

	public void AddCoins()
	{
		SoundManager.PlaySFX("coin");
	}

	public void ShowContinue()
	{
		continuePanel.SetActive(true);
	}

	public void OpenRateMe()
	{
		rateMePanel.SetActive(true);
	}

	/// <summary>
	/// Connects to Google Play and runs onConnected once, on the first successful result.
	/// </summary>
	public void CheckConnected(Action onConnected)
	{
		Action<GooglePlayConnectionResult> onResult = null;
		onResult = result =>
		{
			if (!result.IsSuccess)
				return;
			GooglePlayConnection.ActionConnectionResultReceived -= onResult;
			playerData.isGooglePlay = true;
			onConnected();
		};
		GooglePlayConnection.ActionConnectionResultReceived += onResult;
		SA_Singleton<GooglePlayConnection>.instance.connect();
	}
}

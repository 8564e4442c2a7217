/*
 * Looks up characters by id from the characters array, including the one saved in player data.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectionController : UnitySingleton<CharacterSelectionController>
{
	public Character[] characters;
	public Character lastCharacter;

	public Character GetSelectedCharacter()
	{
		// A saved id with no match yields null instead of a default.
		Character character = GetCharacter(PlayerDataManager.instance.playerData.selectedCharacter);

		if (character == null)
			return null;
		
		foreach (Character c in characters)
		{
			// The match is by id, so the first array entry sharing that id is returned.
			if (character.Equals(c))
				return c;
		}

		return characters[0];
	}

	public Character GetCharacter(int id)
	{
		foreach (Character character in characters)
		{
			if (id == character.id)
				return character;
		}

		return null;
	}

	public Character GetRandomCharacter()
	{
		// The integer Range excludes its maximum, so the index runs from 1 to Length-1 and element
		// 0 is never picked.
		int index = UnityEngine.Random.Range(1, characters.Length);
		return characters[index];
	}
}

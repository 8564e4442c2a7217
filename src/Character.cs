/*
 * Selectable character data whose equality depends on id alone; a click forwards the character to
 * InterfaceController.ChooseCharacter.
 */
using System;
using UnityEngine;

public class Character:MonoBehaviour,IEquatable<Character>
{
	public int id;
	public new string name;
	public bool locked;
	public bool selected;
	public GameObject prefab, uiMesh;

	public string faceAnimation;
	public Animator[] faceAnimator;

	public bool Equals(Character other)
	{
		// Name, prefab and lock state play no part in equality.
		return this.id == other.id;
	}

	public void OnCharacterClick()
	{
		InterfaceController.instance.ChooseCharacter(this);
	}


}

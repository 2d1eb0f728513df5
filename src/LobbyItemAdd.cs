/*
 * Drives the extra strip of a card, which shows the grade stars, the free-trial badge or the death
 * countdown.
 */
using UnityEngine;
using System;

public class LobbyItemAdd : MonoBehaviour
{
	public LobbyItemGrade		grade;
	public GameObject			freetrial;
	public CharacterDeadMark	deadMark;

	public void setFreetrial ()
	{
		reset ();
		freetrial.SetActive (true);
	}

	public void setGrade (int count)
	{
		reset ();
		grade.gameObject.SetActive (true);
		grade.set (count);
	}

	/// <summary>
	/// reset is not called here, so a trial badge set earlier stays visible alongside the
	/// countdown.
	/// </summary>
	public void setDeadMark (long time, Action expireCallback = null)
	{
		grade.gameObject.SetActive (false);
		deadMark.gameObject.SetActive (true);
		deadMark.StartDeadMark (time, expireCallback);
	}

	public void reset ()
	{
		grade.gameObject.SetActive (false);
		freetrial.gameObject.SetActive (false);
		deadMark.gameObject.SetActive (false);
	}
}

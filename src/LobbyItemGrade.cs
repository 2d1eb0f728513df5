/*
 * Shows the first count stars and hides the rest, then lays them out with the grid; a count below
 * 0 or above 5 hides the whole grade instead.
 */
using UnityEngine;

public class LobbyItemGrade : MonoBehaviour
{
	public UIGrid	grid;
	public GameObject[] stars;

	public void set (int count)
	{
		if (count < 0 || count > 5)
		{
			gameObject.SetActive (false);
			return;
		}
			
		for (int idx = 0; idx < stars.Length; idx++)
		{
			if (idx < count)
				stars [idx].SetActive (true);
			else
				stars [idx].SetActive (false);
		}

		grid.Reposition ();
	}
}

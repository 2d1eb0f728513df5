/*
 * Builds a horizontal row of at least itemCount standard lobby item cards from existing children
 * plus prefab instances, and positions them left to right with a fixed margin. All cards start
 * hidden; callers fetch them with GetItems, fill them and show them. Disabling the row hides them
 * again.
 */
using UnityEngine;
using System;

using System.Collections.Generic;

public class LobbyItemGroup : MonoBehaviour
{
	List<LobbyItem> items = new List<LobbyItem> ();

	public int itemCount = 5;
	public int margin = 10;

	protected void Awake()
	{
		Init ();
		Reposition ();
	}

	void Init()
	{
		items.Clear ();
		items.AddRange (transform.GetComponentsInChildren<LobbyItem> (true));
		// Inactive children count too, so only the shortfall is created from the prefab.
		while (items.Count < itemCount)
		{
			var obj = Instantiate (Resources.Load<GameObject> ("PoolPrefab/LobbyPrefab/LobbyItemCard"));
			obj.transform.parent = transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3 (0, 0, 0);
			items.Add (obj.GetComponent<LobbyItem> ());
		}

		// Raised to the real count when the hierarchy held more cards than requested.
		itemCount = items.Count;

		items.ForEach (delegate( LobbyItem x )
		{
			x.gameObject.SetActive (false);
		});
	}
	
	
	public void Reposition ()
	{
		if (items.Count < itemCount)
			Init ();
		
		if (items.Count > 0)
		{
			int startPos = items [0].GetComponent<UIWidget> ().width / 2 + margin;
			for (int idx = 0; idx < items.Count; idx++)
			{
				// x is (width + margin) times index plus half a width plus margin: width 200 and
				// margin 10 put card 0 at 110 and card 2 at 530.
				items [idx].transform.localPosition = new Vector3 ((items [idx].GetComponent<UIWidget> ().width + margin) * idx + startPos, 0, 0);
				if (idx >= itemCount)
					items [idx].gameObject.SetActive (false);
			}
		}
	}

	public LobbyItem[] GetItems ()
	{
		return items.ToArray ();
	}

	public void ResetAll()
	{
		foreach (var item in items)
			item.gameObject.SetActive(false);
	}

	public int Count
	{
		get { return items.Count; }
	}

	public Vector2 GetSize()
	{
		var item = items [items.Count - 1];
		// Uses the last card's size for all cards, with a margin at each end and between them.
		return new Vector2 (item.GetComponent<UIWidget> ().width * items.Count + margin * (items.Count+1), item.GetComponent<UIWidget> ().height);
	}

	protected void OnDisable ()
	{
		for (int idx = 0; idx < items.Count; idx++)
			items [idx].gameObject.SetActive (false);
	}
}

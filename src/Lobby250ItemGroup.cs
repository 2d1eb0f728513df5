/*
 * Keeps a horizontal row of at least itemCount large lobby cards, reusing cards already under the
 * object and creating missing ones from a prefab. Cards stay hidden until a caller fills and shows
 * them through GetItems, and they are hidden again when the row is disabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Lobby250ItemGroup : MonoBehaviour
{
	List<Lobby250Item> items = new List<Lobby250Item>();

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
		items.AddRange (transform.GetComponentsInChildren<Lobby250Item> (true));
		// Children found in the hierarchy, inactive ones included, count toward the total; only
		// the shortfall is instantiated.
		while (items.Count < itemCount)
		{
			var obj = Instantiate (Resources.Load<GameObject> ("PoolPrefab/LobbyPrefab/LobbyItemCard_250"));
			obj.transform.parent = transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3 (0, 0, 0);
			items.Add (obj.GetComponent<Lobby250Item> ());
		}

		// itemCount is raised to the real total when more children already existed than were asked
		// for.
		itemCount = items.Count;

		items.ForEach (delegate( Lobby250Item x )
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
			// With width 250 and margin 10, card 0 sits at x 135 and card 1 at 395, because each
			// step is width plus margin.
			int startPos = items [0].GetComponent<UIWidget> ().width / 2 + margin;
			for (int idx = 0; idx < items.Count; idx++)
			{
				items [idx].transform.localPosition = new Vector3 ((items [idx].GetComponent<UIWidget> ().width + margin) * idx + startPos, 0, 0);
				if (idx >= itemCount)
					items [idx].gameObject.SetActive (false);
			}
		}
	}

	public Lobby250Item[] GetItems ()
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

	/// <summary>
	/// Width is every card plus a margin on both ends and between cards, so 5 cards of 250 with
	/// margin 10 give 1310.
	/// </summary>
	public Vector2 GetSize()
	{
		var item = items [items.Count - 1];
		return new Vector2 (item.GetComponent<UIWidget> ().width * items.Count + margin * (items.Count+1), item.GetComponent<UIWidget> ().height);
	}

	protected void OnDisable ()
	{
		for (int idx = 0; idx < items.Count; idx++)
			items [idx].gameObject.SetActive (false);
	}
}

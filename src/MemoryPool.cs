/*
 * Lends out copies made in advance: Create adds inactive copies of an object under a parent,
 * NewItem activates and returns the first inactive copy or null when none is free, RemoveItem and
 * ClearItem hand copies back by deactivating them, and Dispose destroys them all and empties the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class MemoryPool
{
	private List<GameObject> Item_List = new List<GameObject> ();

	public void Create (GameObject original, int count, Transform parent)
	{
		for (int i = 0; i < count; i++)
		{
			GameObject item = Object.Instantiate (original, parent);
			item.SetActive (false);
			Item_List.Add (item);
		}
	}

	// A free item is one that is not active; it is handed out active.
	public GameObject NewItem ()
	{
		for (int i = 0; i < Item_List.Count; i++)
		{
			if (Item_List [i].activeSelf == false)
			{
				Item_List [i].SetActive (true);
				return Item_List [i];
			}
		}
		return null;
	}

	public void RemoveItem (GameObject item)
	{
		item.SetActive (false);
	}

	public void ClearItem ()
	{
		for (int i = 0; i < Item_List.Count; i++)
			Item_List [i].SetActive (false);
	}

	public void Dispose ()
	{
		for (int i = 0; i < Item_List.Count; i++)
			Object.Destroy (Item_List [i]);
		Item_List.Clear ();
	}
}

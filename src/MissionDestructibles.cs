/*
 * Gathers the Health-bearing children of the Easy, Normal and Hard child groups that the current
 * difficulty enables into one array at Awake, then counts EventManager kills that hit any of them.
 * Start fills LocalisedDescription from LocalisedID through I2 Localization. Subclasses overriding
 * OnEnable or OnDisable must call the base methods to keep the kill subscriptions.
 */
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;
using System.Linq;

public class MissionDestructibles : MonoBehaviour
{
	public string Description;

	public string LocalisedID;

	[System.NonSerialized]
	public string LocalisedDescription;
	
	GameObject easyParent;
	GameObject normalParent;
	GameObject hardParent;

	Transform[] _destructibleItems;
	uint _destroyedItems;

	public bool IncludeLowerDifficulties = true;

	public Transform[] DestructibleItems
	{
		get
		{
			return _destructibleItems;
		}
	}

	public uint DestroyedItems
	{
		get
		{
			return _destroyedItems;
		}
	}

	protected virtual void OnEnable()
	{
		EventManager.OnEnemyKilled += DestructibleKilled;
		EventManager.OnAllyKilled += DestructibleKilled;
	}

	protected virtual void OnDisable()
	{
		EventManager.OnEnemyKilled -= DestructibleKilled;
		EventManager.OnAllyKilled -= DestructibleKilled;
	}

	void Start()
	{
		if (!string.IsNullOrEmpty(LocalisedID)) 
		{
			LocalisedDescription = I2.Loc.ScriptLocalization.Get (LocalisedID);
		}
	}

	void DestructibleKilled(Transform item)
	{
		// _destructibleItems is built in Awake, which Unity runs before OnEnable subscribes this
		// handler.
		var target = _destructibleItems.FirstOrDefault (x => x == item);

		if (target != null)
		{
			_destroyedItems ++;
		}
	}

    private void Awake()
    {
		// The object must have children named Easy, Normal and Hard; a missing one makes Find
		// return null and the .gameObject access throws.
		easyParent = transform.Find("Easy").gameObject;
		normalParent = transform.Find("Normal").gameObject;
		hardParent = transform.Find("Hard").gameObject;

        _destroyedItems = 0;

		SetDestructibles();
    }

	void SetDestructibles()
    {
		List<Transform> list = new List<Transform>();

		list.AddRange(SetChildrenAsDestructibles(easyParent.transform));

		// Example: Difficulty 1 collects the Easy and Normal items and deactivates Hard; Easy is
		// always included.
		if (WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty >= 1)
		{
			normalParent.SetActive(true);
			list.AddRange(SetChildrenAsDestructibles(normalParent.transform));
		}
		else
		{
			normalParent.SetActive(false);
		}

		if (WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty >= 2)
		{
			hardParent.SetActive(true);
			list.AddRange(SetChildrenAsDestructibles(hardParent.transform));
		}
		else
		{
			hardParent.SetActive(false);
		}

		_destructibleItems = list.ToArray();
    }

	List<Transform> SetChildrenAsDestructibles(Transform parent)
	{
		List<Transform> list = new List<Transform>();

		// Iterating downward keeps the remaining indices valid while SetParent(null) removes
		// children, and detaching means later SetActive calls on the group parent no longer affect
		// them.
		for (int i = parent.childCount - 1; i > -1 ; i--)
		{
			var child = parent.GetChild(i);

			if (child.GetComponent<Health>() != null)
			{
				list.Add(child);
				child.SetParent(null);
			}
		}

		return list;
	}
}

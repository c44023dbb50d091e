/*
 * Sets up a looping InfiniteScroll whose parent ScrollRect is unrestricted. Items are filled only
 * until setup finishes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLoop : UIBehaviour, IInfiniteScrollSetup
{
	private bool isSetuped;

	// Setup the settings after individual initialization of items is done.
	public void OnPostSetupItems()
	{
		GetComponentInParent<UnityEngine.UI.ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Unrestricted;
		this.isSetuped = true;
	}

	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		// Once setup is done, later updates are ignored, so each item keeps the index it was first
		// given.
		if (this.isSetuped) {
			return;
		}

		var item = obj.GetComponentInChildren<Item>();
		item.UpdateItem(itemCount);
	}
}

/*
 * After setup, subscribes to item updates and makes the parent ScrollRect unrestricted, so
 * scrolling never stops at an edge.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerInfinite : UIBehaviour, IInfiniteScrollSetup
{
	public void OnPostSetupItems()
	{
		GetComponent<InfiniteScroll>().onUpdateItem.AddListener(OnUpdateItem);
		GetComponentInParent<UnityEngine.UI.ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Unrestricted;
	}

	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		var item = obj.GetComponentInChildren<Item>();
		// The update index is passed straight to the Item.
		item.UpdateItem(itemCount);
	}
}

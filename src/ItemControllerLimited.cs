/*
 * Sets up a bounded InfiniteScroll. After setup it subscribes to item updates, gives the parent
 * ScrollRect elastic edges, and sizes the content to hold exactly max items.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLimited : UIBehaviour, IInfiniteScrollSetup
{
	[SerializeField, Range(1, 999)]
	private int max = 33;

	public void OnPostSetupItems()
	{
		var scroll = GetComponent<InfiniteScroll>();
		scroll.onUpdateItem.AddListener(OnUpdateItem);
		GetComponentInParent<UnityEngine.UI.ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Elastic;

		// Change the size of the scroll area to fit the given number of cells.
		var rectTransform = GetComponent<RectTransform>();
		var sizeDelta = rectTransform.sizeDelta;
		// The height is one item's scale times the item count; for example, ItemScale 100 and max
		// 33 give 3300.
		sizeDelta.y = scroll.ItemScale * this.max;
		rectTransform.sizeDelta = sizeDelta;
	}

	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		var item = obj.GetComponentInChildren<Item>();
		item.UpdateItem(itemCount);
	}
}

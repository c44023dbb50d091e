// Stand-in for the UI list library (InfiniteScroll, IInfiniteScrollSetup): a vertical list that recycles a
// few rows made from a template while its content moves.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public interface IInfiniteScrollSetup
{
	void OnPostSetupItems();
	void OnUpdateItem(int itemCount, GameObject obj);
}

// On the list's content. On Start it makes its rows from the template, lets every setup fill each row, then
// calls OnPostSetupItems; when the content moves by a row's height, the row that left the view moves to the
// other end and onUpdateItem gets its new index.
public class InfiniteScroll : UIBehaviour
{
	public RectTransform itemPrototype;
	public int instantiateItemCount = 9;
	public float ItemScale { get; private set; }
	public UnityEvent<int, GameObject> onUpdateItem = new UnityEvent<int, GameObject>();

	readonly LinkedList<RectTransform> rows = new LinkedList<RectTransform>();
	int firstIndex;

	void Start()
	{
		ItemScale = itemPrototype.sizeDelta.y;
		itemPrototype.gameObject.SetActive(false);
		IInfiniteScrollSetup[] setups = gameObject.GetComponents<IInfiniteScrollSetup>();
		for (int i = 0; i < instantiateItemCount; i++)
		{
			RectTransform row = (RectTransform)Instantiate(itemPrototype, Vector3.zero, Quaternion.identity);
			row.parent = transform;
			row.gameObject.SetActive(true);
			row.localPosition = new Vector3(0, -ItemScale * i, 0);
			rows.AddLast(row);
			foreach (IInfiniteScrollSetup setup in setups) setup.OnUpdateItem(i, row.gameObject);
		}
		foreach (IInfiniteScrollSetup setup in setups) setup.OnPostSetupItems();
	}

	void Update()
	{
		float top = transform.localPosition.y;
		while (top - firstIndex * ItemScale >= ItemScale)
		{
			RectTransform row = rows.First.Value;
			rows.RemoveFirst();
			rows.AddLast(row);
			int index = firstIndex + instantiateItemCount;
			firstIndex++;
			row.localPosition = new Vector3(0, -ItemScale * index, 0);
			onUpdateItem.Invoke(index, row.gameObject);
		}
		while (top - firstIndex * ItemScale < 0)
		{
			RectTransform row = rows.Last.Value;
			rows.RemoveLast();
			rows.AddFirst(row);
			firstIndex--;
			row.localPosition = new Vector3(0, -ItemScale * firstIndex, 0);
			onUpdateItem.Invoke(firstIndex, row.gameObject);
		}
	}
}

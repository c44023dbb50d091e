using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One row of a scroll list; it shows its number in the row's Text.
/// </summary>
public class Item : UIBehaviour
{
	public void UpdateItem(int count)
	{
		GetComponentInChildren<UnityEngine.UI.Text>().text = count.ToString();
	}
}

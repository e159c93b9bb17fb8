/*
 * Builds a virtual scroll list by hand under a canvas, with its item prefab served through a
 * replaced editor object getter. It adds 20 entries, drags the mask five times, and checks which
 * entries have items and how many items were ever made. The global getter is put back at the end.
 */
using System.Linq;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;
using UnityStubs;
using Xunit;

// The uGUI virtual scroll list: 20 entries of 100 high in a 300 high mask, at most 5 items shown at once.
public class VirtualScrollListTests
{
	private static RectTransform AddRect(GameObject aObject, float aWidth, float aHeight)
	{
		RectTransform rect = aObject.AddComponent<RectTransform>();
		rect.sizeDelta = new Vector2(aWidth, aHeight);
		return rect;
	}

	[Fact]
	public void ShowsOnlyTheItemsAroundTheViewAndRecyclesThemWhenDragged()
	{
		GameObject itemPrefab = new GameObject("ScrollItemPrefab");
		AddRect(itemPrefab, 180, 100);
		itemPrefab.AddComponent<VirtualScrollItem>();
		RDataDictionary.AddValue("Tests/ScrollItem", new RDataValue("Tests", "ScrollItem"));
		// The getter is global, so the previous one is kept and restored at the end. Meanwhile the
		// registered ScrollItem RData resolves to the in-memory prefab.
		System.Func<RData, Object> previousGetter = BelmeZa.Data.GetObjectInEditor;
		BelmeZa.Data.GetObjectInEditor = aData => aData.name == "ScrollItem" ? itemPrefab : null;

		GameObject canvas = new GameObject("ScrollCanvas");
		RectTransform canvasRect = AddRect(canvas, 1080, 1920);
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(Screen.width, Screen.height);
		GameObject list = new GameObject("List");
		// Kept inactive while the mask, content and config are attached, so the list's components
		// do not start before the config fields are set.
		list.SetActive(false);
		list.transform.SetParent(canvas.transform, false);
		GameObject mask = new GameObject("Mask");
		AddRect(mask, 200, 300);
		mask.AddComponent<VirtualScrollDragInput>();
		mask.transform.SetParent(list.transform, false);
		GameObject content = new GameObject("Content");
		AddRect(content, 200, 300);
		content.transform.SetParent(mask.transform, false);
		content.AddComponent<DefaultVirtualScrollListController>();
		content.AddComponent<ScrollListViewport>();
		content.AddComponent<VirtualScrollListItemContainer>();
		content.AddComponent<VirtualScrollerControllerVertical>();
		content.AddComponent<DefaultPositioningBehaviour>();
		VirtualScrollListConfig config = list.AddComponent<VirtualScrollListConfig>();
		config.m_CanvasTransform = canvasRect;
		config.m_Mask = mask;
		config.m_FunctionalitiesContainer = content;
		config.m_MaxDisplayCount = 5;
		config.m_FillDirection = VirtualScrollListEnum.EFillDirection.TopToBottom;
		VirtualScrollList scrollList = list.AddComponent<VirtualScrollList>();
		int instantiated = 0;
		scrollList.RendererInstanciated += aItem => instantiated++;
		list.SetActive(true);

		RData itemRData = new RData("Tests/ScrollItem");
		for (int i = 0; i < 20; i++)
			scrollList.AddItem(new VirtualScrollEntry(itemRData, i));
		Engine.Frames(5);

		System.Func<int[]> shown = () => content.GetComponentsInChildren<VirtualScrollItem>()
			.Select(aItem => (int)aItem.MetaData.Data).OrderBy(aIndex => aIndex).ToArray();
		Assert.Equal(20, scrollList.Count);
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, shown());
		// The first entry is at the top of the 300 high view.
		Assert.Equal(150f, content.transform.localPosition.y + scrollList.GetItemAt(0).Top);
		Assert.Equal(5, instantiated);

		// Dragged up by 5 x 200: the first time the shown window moves, it shows two new items before it
		// pools the two it hides; after that it shows pooled ones again.
		for (int i = 0; i < 5; i++)
		{
			// Five drags of 200 make 1000, which is ten 100-high entries. That moves the first
			// entry in view from 0 to 10, and the window of five becomes 8 to 12.
			PlayerInput.Run("drag", "ScrollCanvas/List/Mask 0 200");
			Engine.Frames(2);
		}

		Assert.Equal(new[] { 8, 9, 10, 11, 12 }, shown());
		// The 5 items from the start plus the 2 made on the first move give 7.
		Assert.Equal(7, instantiated);

		// Restores the global getter so later tests do not resolve ScrollItem to this prefab.
		BelmeZa.Data.GetObjectInEditor = previousGetter;
		Object.Destroy(canvas);
		Object.Destroy(itemPrefab);
		Engine.Frames(1);
	}
}

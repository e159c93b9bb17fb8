using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using UnityStubs;
using Xunit;

// The player's input reaching the game's own handlers: NGUI, uGUI and IMGUI buttons, the back key, drags.
public class UIInputJobsTests
{
	private static GameObject Load(string aPath)
	{
		GameObject go = Object.Instantiate(Resources.Load<GameObject>(aPath));
		// One frame lets the prefab's components start.
		Engine.Frames(1);
		return go;
	}

	private static void DestroyAll(params GameObject[] aObjects)
	{
		foreach (GameObject go in aObjects) Object.Destroy(go);
		// Destroy takes effect at the end of the frame.
		Engine.Frames(1);
	}

	// As PopupManager.ShowPopupOnScreen shows it (without its analytics event, whose module is not booted here).
	private static void Show(System.Action<EPopupResult> aClosed)
	{
		ConfirmationPopupData data = new ConfirmationPopupData();
		data.SpecificMessage = "Sure?";
		data.PopupClosedCallback = aClosed;
		RData popup = PopupManager.Instance.GetData(EScreens.Popup.ConfirmationPopupScreen).RData;
		SlingoScreenManager.Instance.ShowScreen(popup, data, null, SlingoScreenManager.Instance.GetLayerByName(ELayers.Popups.ToString()));
	}

	// `click` on the confirmation popup's Cancel button runs ConfirmationPopupView's UIEventListener handler; `key Escape`
	// reaches SlingoScreenManager's back-button stack and closes it (BasePopupController.ExecuteBackButton: Okay).
	[Fact]
	public void PopupButtonClickAndBackKey()
	{
		LocalizationTests.UseRepositoryResources();
		GameObject localization = new GameObject("Localization");
		localization.AddComponent<LocalizationConfiguration>();
		localization.AddComponent<LocalizationLoader>();
		Resources.Load<PopupGameConfiguration>("Config/PopupGameConfiguration");
		GameObject screens = Load("Managers/SlingoScreenManager");
		GameObject popups = Load("Managers/PopupManager");
		List<EPopupResult> results = new List<EPopupResult>();
		try
		{
			Show(r => results.Add(r));
			Engine.Frames(60);
			// Run returns true when it found the target.
			Assert.True(PlayerInput.Run("click", "ConfirmationPopupScreen/Container/CancelButton"));
			Engine.Frames(60);
			Show(r => results.Add(r));
			Engine.Frames(60);
			PlayerInput.Run("key", "Escape");
			Engine.Frames(60);
			// The Cancel button gives Cancel; the back key gives Okay.
			Assert.Equal(new[] { EPopupResult.Cancel, EPopupResult.Okay }, results);
		}
		finally
		{
			// Destroyed even when an assertion fails, so the scene is left empty.
			DestroyAll(popups, screens, localization);
		}
	}

	// `click Show` on the debug console's IMGUI toolbar opens the console; `click X` closes the console object.
	[Fact]
	public void DebugConsoleButtons()
	{
		ConsolePlusScreen.ActivateDebuggerDevice(true, true);
		// The console starts hidden so the Show click has something to change. It is reset
		// afterwards because the setting is static.
		ConsolePlusScreen.ShowConsole = false;
		Engine.Frames(2);
		PlayerInput.Run("click", "Show");
		Engine.Frames(2);
		Assert.True(ConsolePlusScreen.ShowConsole);
		PlayerInput.Run("click", "X");
		Engine.Frames(2);
		// X destroys the console object rather than hiding it.
		Assert.False(ConsolePlusScreen.IsInstantiated);
		ConsolePlusScreen.ShowConsole = false;
	}

	// `drag` on an NGUI drag-scroll area moves its UIDraggableScrollCamera against the finger (the first move only starts the drag).
	[Fact]
	public void DragScrollsTheCamera()
	{
		GameObject cam = new GameObject("ScrollCamera");
		cam.AddComponent<Camera>();
		UIDraggableScrollCamera draggable = cam.AddComponent<UIDraggableScrollCamera>();
		// A scale of (0, 1) lets only vertical drags move the camera.
		draggable.scale = new Vector2(0f, 1f);
		GameObject area = new GameObject("DragArea");
		area.AddComponent<BoxCollider>();
		area.AddComponent<UIDragScrollCamera>().draggableCamera = draggable;
		Engine.Frames(1);

		PlayerInput.Run("drag", "DragArea 0 -100");
		Engine.Frames(1);

		// At least 80 of the 100, since part of the first move goes to starting the drag.
		Assert.True(cam.transform.localPosition.y >= 80f);
		DestroyAll(area, cam);
	}

	// The game's Igloo button is abstract: the smallest concrete one, with no atlas.
	public class IglooAtlas : AbstractAtlasIgloo<int> { }
	public class IglooButton : AbstractButtonIgloo<IglooAtlas>
	{
		public override IglooAtlas Atlas { get; set; }
		/// <summary>
		/// There are no child images, so no image overrides apply.
		/// </summary>
		public override List<IImageOverride> ChildrenImages { get { return new List<IImageOverride>(); } }
	}

	// `click` on a uGUI Igloo button: its onClick runs, and AbstractButtonIgloo reports the pressed state to its StateUpdated listeners.
	[Fact]
	public void IglooButtonClick()
	{
		GameObject go = new GameObject("IglooButton");
		IglooButton button = go.AddComponent<IglooButton>();
		int clicks = 0;
		List<int> states = new List<int>();
		button.onClick.AddListener(() => clicks++);
		button.StateUpdated += (aState, aInstant) => states.Add(aState);
		Engine.Frames(1);

		PlayerInput.Run("click", "IglooButton");

		Assert.Equal(1, clicks);
		// State 2 is the pressed state reported during the click.
		Assert.Contains(2, states);
		// After the click, the button is back in state 0.
		Assert.Equal(0, button.CurrentSelectionState);
		DestroyAll(go);
	}
}

/*
 * Teaches playing a joker by tapping a grid cell under the blocker's hole. The cell is not preset:
 * OnDaubCase casts a ray from the camera through the mouse position and reads a number in brackets
 * from a hit collider's name. It turns that number into a column and a line for the grid
 * controller. The camera and the grid controller come from setters and are released in Dispose.
 */
using UnityEngine;
using System.Collections.Generic;

public class JokerTutorial : AbstractTutorial
{
	private Rect mHoleTarget;

	private GridController mGridController;

	private Camera mCamera;

	public override ETutorial TutorialType
	{
		get
		{
			return ETutorial.Joker;
		}
	}

	public override Rect BlockerHoleTarget
	{
		get
		{
			return mHoleTarget;
		}
		set
		{
			mHoleTarget = value;
		}
	}

	public override Dictionary<Rect, UIEventListener.BoolDelegate> GetActionList
	{
		get
		{
            Dictionary<Rect, UIEventListener.BoolDelegate> dictionary = new Dictionary<Rect, UIEventListener.BoolDelegate>();
            dictionary.Add(mHoleTarget, OnDaubCase);
			return dictionary;
		}
	}

	public override ETutorialCharacter GetCharacterType
	{
		get
		{
			return ETutorialCharacter.Cherub;
		}
	}

	public override ETutorialPointer GetPointerType
	{
		get
		{
			return ETutorialPointer.None;
		}
	}

	public override ETutorialBubble GetBubbleType
	{
		get
		{
			return ETutorialBubble.RightPoint;
		}
	}

	public JokerTutorial(Rect aTarget)
	{
		mHoleTarget = aTarget;
		mTutorialCanBeQueued = false;
	}

	public override void Dispose()
	{
		mCamera = null;
		mGridController = null;
		base.Dispose();
	}

	public override void Init()
	{
		base.Init();
	}

	public void SetGridController(GridController aGridController)
	{
		mGridController = aGridController;
	}

	public void SetCamera(Camera aCamera)
	{
		mCamera = aCamera;
	}

	public override void SetCharacter(GameObject aCharacter)
	{
		aCharacter.transform.localPosition = new Vector3(387.4f, -600f, 0f);
	}

	public override void SetTutorialHand(GameObject aHand)
	{
	}

	public override void SetTextBubble(TutorialBubble aBubble)
	{
		aBubble.SetBubbleSize(697, 335);
		aBubble.m_BubbleLabel.text = EFtueStringId.GetString(EFtueStringId.FTUE_STEP_REELJOKER);
		aBubble.transform.localPosition = new Vector3(-222f, -600f, 0f);
	}

	public void OnDaubCase(GameObject aTarget, bool aIsPressed)
	{
		if (!aIsPressed || !mActionCanBeDone)
		{
			return;
		}
		if (mCamera != null)
		{
			Ray ray = mCamera.ScreenPointToRay(Input.mousePosition);
			// The layer mask 1024 limits hits to layer 10.
			RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity, 1024);
			if (hits != null)
			{
				for (int i = 0; i < hits.Length; i++)
				{
					RaycastHit raycastHit = hits[i];
					// Uses the first hit in the returned array whose collider exists and is not
					// named Blocker, then stops.
					if (!(raycastHit.collider == null) && !(raycastHit.collider.name == "Blocker"))
					{
						int startIndex = raycastHit.collider.name.IndexOf("[");
						// Takes the text between the first '[' and the final character; for a name
						// ending in [3] this gives 3.
						string reverseNumber = raycastHit.collider.name.Substring(startIndex + 1, raycastHit.collider.name.Length - startIndex - 2);
						// The number counts from the other end. For example, 3 becomes 24 - 3 =
						// 21; the column is 21 divided by GRID_DIMENSION and the line is the
						// remainder.
						int reverseIndex = 24 - int.Parse(reverseNumber);
						int aColumn = reverseIndex / GridSize.GRID_DIMENSION;
						int aLine = reverseIndex - aColumn * GridSize.GRID_DIMENSION;
						if (mGridController != null)
						{
							mGridController.ProcessGridClick(aColumn, aLine);
						}
						break;
					}
				}
			}
		}
		// Runs whether or not a camera was set or a cell was found.
		CompleteAction();
		CompleteTutorial();
	}
}

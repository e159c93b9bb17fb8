// Stand-in for DOTween's DG.Tweening.Sequence: tweens and callbacks placed on one time line.
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		// A nested tween or a callback at its place on the time line.
		internal class Item
		{
			public float m_Start;
			public Tween m_Tween;
			public TweenCallback m_Callback;
		}

		internal readonly List<Item> m_Items = new List<Item>();
		internal float m_LastInsertTime;
		private int m_PrevLoop;
		private float m_PrevPosition = -1f;

		internal Sequence() : base(Ease.Linear) { }

		internal void Insert(float aPosition, Tween aTween)
		{
			// Killed or already nested tweens are not refused here; DOTween logs an error and
			// leaves them out.
			TweenManager.Nest(aTween);
			Place(new Item { m_Start = aPosition, m_Tween = aTween });
			m_LastInsertTime = aPosition;
			if (aPosition + aTween.FullDuration > m_Duration) m_Duration = aPosition + aTween.FullDuration;
		}

		internal void InsertCallback(float aPosition, TweenCallback aCallback)
		{
			Place(new Item { m_Start = aPosition, m_Callback = aCallback });
			m_LastInsertTime = aPosition;
			if (aPosition > m_Duration) m_Duration = aPosition;
		}

		// Keeps the items ordered by start time, those at the same time in the order they were added.
		private void Place(Item aItem)
		{
			int index = m_Items.Count;
			while (index > 0 && m_Items[index - 1].m_Start > aItem.m_Start) index--;
			m_Items.Insert(index, aItem);
		}

		internal override void ApplyLoop(int aLoop, float aPosition)
		{
			// Finishes the loops passed since the last render, firing their callbacks.
			while (m_PrevLoop < aLoop)
			{
				float end = IsBackwards(m_PrevLoop) ? 0f : m_Duration;
				Render(m_PrevPosition, end);
				m_PrevPosition = end;
				if (m_LoopType != LoopType.Yoyo)
				{
					RewindItems();
					m_PrevPosition = -1f;
				}
				m_PrevLoop++;
			}
			float position = IsBackwards(aLoop) ? m_Duration - aPosition : aPosition;
			if (m_Duration > 0f) position = EaseManager.Evaluate(m_Ease, position / m_Duration, m_Overshoot) * m_Duration;
			Render(m_PrevPosition, position);
			m_PrevPosition = position;
		}

		// Moves the nested tweens from one position to another; callbacks fire when passed forwards.
		private void Render(float aFrom, float aTo)
		{
			bool forwards = aTo >= aFrom;
			for (int n = 0; n < m_Items.Count; n++)
			{
				Item item = m_Items[forwards ? n : m_Items.Count - 1 - n];
				if (item.m_Callback != null)
				{
					if (forwards && item.m_Start > aFrom && item.m_Start <= aTo) TweenManager.Callback(item.m_Callback);
					continue;
				}
				if (!item.m_Tween.m_Active) continue;
				float end = item.m_Start + item.m_Tween.FullDuration;
				if (forwards && (aTo < item.m_Start || aFrom > end)) continue;
				if (!forwards && (aFrom < item.m_Start || aTo > end)) continue;
				float local = aTo - item.m_Start;
				item.m_Tween.Goto(local < 0f ? 0f : local);
			}
		}

		internal override void Rewind()
		{
			RewindItems();
			m_Complete = false;
			m_PrevLoop = 0;
			m_PrevPosition = -1f;
		}

		private void RewindItems()
		{
			for (int n = m_Items.Count - 1; n >= 0; n--)
				if (m_Items[n].m_Tween != null) m_Items[n].m_Tween.Rewind();
		}
	}
}

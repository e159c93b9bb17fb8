/*
 * Starts a routine through Thanos.Core.Coroutiner and checks that it runs up to its first yield at
 * once on a host object named Coroutiner. It then checks that the routine finishes after the wait
 * and its host object is removed.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class CoroutinerTests
{
	private static IEnumerator Count(int[] aSteps)
	{
		aSteps[0]++;
		yield return new WaitForSeconds(0.5f);
		aSteps[0]++;
	}

	[Fact]
	public void RunsTheRoutineThenRemovesItsObject()
	{
		int[] steps = { 0 };
		Thanos.Core.Coroutiner.StartCoroutine(Count(steps));
		Assert.Equal(1, steps[0]);
		Assert.NotNull(GameObject.Find("Coroutiner"));
		Engine.Frames(30);
		Assert.Equal(2, steps[0]);
		Assert.Null(GameObject.Find("Coroutiner"));
	}
}

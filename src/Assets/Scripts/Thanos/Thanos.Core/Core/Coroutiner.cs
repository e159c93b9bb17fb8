/*
 * Runs a coroutine without a caller MonoBehaviour: each call makes a new persistent GameObject
 * whose CoroutinerInstance hosts the enumerator and removes the object afterwards.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Thanos.Core
{
	public class Coroutiner {

		public static Coroutine StartCoroutine(IEnumerator iterationResult) {
			GameObject coroutinerObject = new GameObject("Coroutiner");
			// DontDestroyOnLoad keeps the coroutine running across scene loads until it finishes.
			UnityEngine.Object.DontDestroyOnLoad (coroutinerObject);
			CoroutinerInstance thanosCoroutiner = coroutinerObject.AddComponent(typeof(CoroutinerInstance)) as CoroutinerInstance;
			return thanosCoroutiner.ProcessWork(iterationResult);
		}
	}
}

/*
 * Host component for Coroutiner: the enumerator runs as a nested coroutine, and its GameObject is
 * destroyed once that coroutine completes.
 */
using System.Collections;
using UnityEngine;

namespace Thanos.Core
{
	public class CoroutinerInstance : MonoBehaviour {
		
		public Coroutine ProcessWork(IEnumerator iterationResult) {
			return StartCoroutine(DestroyWhenComplete(iterationResult));
		}
		
		public IEnumerator DestroyWhenComplete(IEnumerator iterationResult) {
			yield return StartCoroutine(iterationResult);
			GameObject.Destroy(gameObject);
		}
	}
}

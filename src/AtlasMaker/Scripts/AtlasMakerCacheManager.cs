/*
 * Scene singleton that starts coroutines handed to it by code without its own MonoBehaviour, such
 * as the atlas cache.
 */
using System.Collections;

namespace BelmeZa
{
    public class AtlasMakerCacheManager : MonoSingleton<AtlasMakerCacheManager>
    {
        protected override void Init()
        {
        }

        public void Coroutine(IEnumerator aEnumerator)
        {
            StartCoroutine(aEnumerator);
        }
    }
}

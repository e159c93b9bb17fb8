/*
 * Plays pooled particle effects for the UI under the first camera of a display screen and releases
 * them back to the pool when they end. Preload must run first: it waits for the resolution
 * definition name used in asset paths, builds a pool per effect enum value, waits for the pool
 * group and finds the camera, then calls back. After that, each left click plays the default touch
 * effect. LateUpdate ends a tracked effect once none of its particle systems is alive or its time
 * limit passes, running its callback first.
 */
using System.Collections;
using System.Collections.Generic;

using BelmeZa;

using ObreVik;

using UnityEngine;
using Object = UnityEngine.Object;
using PoolManager = BelmeZa.PoolManager;

public class UIFXManager : MonoSingleton<UIFXManager>
{
    /// <summary>
    /// Set by the pool-load callback. It gates touch effects in Update and ends the wait in
    /// InitializeCoroutine.
    /// </summary>
    private bool mIsPoolLoadingComplete = false;
    public RData m_DisplayScreenRData;
    public GameObject m_ParticleAttractorPrefab;

    public Camera mUIFXCamera;
    private List<UiFxSystem> mActiveFXList = new List<UiFxSystem>();

    /// <summary>
    /// Per-play record. StopFX uses OriginalScale to restore the pooled object before release, and
    /// destroys the attractor created for this play.
    /// </summary>
    private class UiFxSystem : IDestroyable
    {
        public UIFXAttribute UIFXAttribute;
        public GameObject RootObject;
        public ParticleSystem[] ParticleSystemList;
        public float MaxDuration;
        public float TimeElapsed;
        public System.Action Callback;
        public Vector3 OriginalScale;
        public ParticleAttractor ParticleAttractor;

        #region Memory management
        /// <summary>
        /// Drops references only; the pooled object is not released here.
        /// </summary>
        public void Destroy()
        {
            UIFXAttribute = null;
            RootObject = null;
            ParticleSystemList = null;
            Callback = null;
        }
        #endregion
    }

    private void Update()
    {
        // Touches before the pools finish loading play nothing.
        if (Input.GetMouseButtonDown(0) && mIsPoolLoadingComplete)
        {
            PlayUIFX(EUIFX.DefaultTouch, Input.mousePosition);
        }
    }

    #region Memory management

    protected override void OnDestroy()
    {
        m_DisplayScreenRData = null;
        mUIFXCamera = null;
        foreach (var fx in mActiveFXList)
        {
            fx.Destroy();
        }

        mActiveFXList.Clear();
        mActiveFXList = null;

        // Only touches the pool manager if it still exists. A null reference while destroying the
        // group is logged instead of thrown.
        if (MonoSingleton<PoolManager>.IsInstantiated)
        {
            try
            {
                MonoSingleton<PoolManager>.Instance.DestroyPoolGroup(SlingoPoolManager.Instance.FXPool);
            }
            catch (System.NullReferenceException e)
            {
                Logger.Log(ELogCategory.UI, "PoolManager.Instance.DestroyPoolGroup function threw a null exception", ELogLevel.Error, true);
            }
        }

        base.OnDestroy();

    }

    #endregion

    protected override void Init()
    {
    }

    public void Preload(System.Action aCallback)
    {
        StartCoroutine(InitializeCoroutine(aCallback));
    }

    private IEnumerator InitializeCoroutine(System.Action aCallback)
    {
        // Both waits are needed because effect asset paths end with CurrentDefUsed.
        while (!MonoSingleton<NGUIRetinaManager>.IsInstantiated)
            yield return null;
        while (string.IsNullOrEmpty(MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed))
            yield return null;

        var fx = (EUIFX[])System.Enum.GetValues(typeof(EUIFX));
        var count = fx.Length;
        // Each preload finishes before the next starts, giving one pool per enum value that has an
        // attribute.
        for (int i = 0; i < count; i++)
        {
            yield return StartCoroutine(PreloadVisualFX(fx[i]));
        }
        // The group loads asynchronously; OnPoolLoadingComplete sets the flag awaited below.
        SlingoPoolManager.Instance.FXPool.Load(OnPoolLoadingComplete);

        while (!mIsPoolLoadingComplete)
            yield return null;

        // Polls each frame until the display screen exists with at least one camera, then uses the
        // first one.
        while (mUIFXCamera == null)
        {
            var firstScreen = ScreenManager.Instance.GetScreen(m_DisplayScreenRData);
            if (firstScreen != null && firstScreen.m_ScreenCameras != null && firstScreen.m_ScreenCameras.Count > 0)
                mUIFXCamera = firstScreen.m_ScreenCameras[0];

            yield return null;
        }



        // aCallback is invoked directly, so it must not be null.
        aCallback();
    }

    private void LateUpdate()
    {
        // Walks backwards so RemoveAt(i) does not shift entries still to be visited.
        for (int i = mActiveFXList.Count - 1; i >= 0; i--)
        {
            UiFxSystem fx = mActiveFXList[i];

            fx.TimeElapsed += Time.deltaTime;
            if (!CheckIfParticleSystemIsAlive(fx))
            {
                // The callback runs before StopFX releases the object to the pool.
                if (fx.Callback != null)
                    fx.Callback();

                StopFX(fx);
                mActiveFXList.RemoveAt(i);
            }
        }
    }

    private bool CheckIfParticleSystemIsAlive(UiFxSystem aFX)
    {
        ParticleSystem[] particleSystems = aFX.ParticleSystemList;

        // TimeElapsed sums Time.deltaTime. With the default aMaxDuration of 10, an effect ends on
        // the first frame past 10 seconds even if particles live on. An effect with no particle
        // systems ends on its first LateUpdate.
        if (aFX.TimeElapsed > aFX.MaxDuration)
            return false;

        for (int i = 0; i < particleSystems.Length; i++)
        {
            if (particleSystems[i].IsAlive(true))
            {
                return true;
            }
        }

        return false;
    }

    public GameObject PlayUIFX(EUIFX aUIFX, Vector3 aScreenPosition = new Vector3(), float aMaxDuration = 10, System.Action aCallback = null, bool aConvertScreenToWorldPoint = true, Vector3 aAttractorPosition = new Vector3())
    {
        // The display screen is made anew when the login screen shows again (after a log out): its new camera.
        if (mUIFXCamera == null)
            mUIFXCamera = ScreenManager.Instance.GetScreen(m_DisplayScreenRData).m_ScreenCameras[0];
        var attr = aUIFX.GetAttribute<UIFXAttribute>();
        var path = attr.Path + "/" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed;
        var name = attr.Name;

        RData rdata = SlingoPoolManager.Instance.GetRData(path, name, typeof(GameObject));
        GameObject fxObject = SlingoPoolManager.Instance.FXPool.GetInstance(rdata);
        // Setting transform.parent keeps the world scale and so changes localScale. The prior
        // value is saved for StopFX to restore.
        var originalScale = fxObject.transform.localScale;
        fxObject.transform.parent = mUIFXCamera.transform;
        fxObject.transform.position = aConvertScreenToWorldPoint? mUIFXCamera.ScreenToWorldPoint(aScreenPosition) : aScreenPosition;
        fxObject.transform.localRotation = Quaternion.identity;

        ParticleSystem[] particleSystems = fxObject.GetComponentsInChildren<ParticleSystem>();

        ParticleAttractor particleAttractor = null;

        // A zero aAttractorPosition means no attractor, so screen point (0,0,0) cannot be a
        // target. The attractor position is always converted from screen space, whatever
        // aConvertScreenToWorldPoint says. It drives only the first particle system found.
        if (aAttractorPosition != new Vector3())
        {
            // Instantiated rather than pooled, and destroyed in StopFX.
            GameObject attractorObj = Object.Instantiate(m_ParticleAttractorPrefab) as GameObject;
            attractorObj.transform.parent = fxObject.transform;
            attractorObj.transform.position = mUIFXCamera.ScreenToWorldPoint(aAttractorPosition);
            particleAttractor = attractorObj.GetComponent<ParticleAttractor>();
            particleAttractor.m_ScreenCamera = mUIFXCamera;
            particleAttractor.m_ParticleSystem = fxObject.GetComponentInChildren<ParticleSystem>();
        }

        mActiveFXList.Add(new UiFxSystem
        {
            UIFXAttribute = attr,
            RootObject = fxObject,
            ParticleSystemList = particleSystems,
            Callback = aCallback,
            MaxDuration = aMaxDuration,
            OriginalScale = originalScale,
            ParticleAttractor = particleAttractor
        });

        int j = 0;
        int particleSystemCount = particleSystems.Length;
        while (j < particleSystemCount)
        {
            particleSystems[j].Play();
            particleSystems[j].enableEmission = true;

            j++;
        }

        return fxObject;
    }

    /// <summary>
    /// Callbacks of the stopped effects are not invoked.
    /// </summary>
    public void StopAllFx()
    {
        int i = 0;
        int fxCount = mActiveFXList.Count;
        while (i < fxCount)
        {
            StopFX(mActiveFXList[i]);

            i++;
        }

        mActiveFXList.Clear();
    }

    /// <summary>
    /// Turns emission off before Stop, destroys the attractor, restores the saved scale, then
    /// returns the root to the FX pool.
    /// </summary>
    private void StopFX(UiFxSystem aFX)
    {
        ParticleSystem[] particleSystems = aFX.ParticleSystemList;
        int j = 0;
        int particleSystemCount = particleSystems.Length;
        while (j < particleSystemCount)
        {
            particleSystems[j].enableEmission = false;
            particleSystems[j].Stop();

            j++;
        }

        if (aFX.ParticleAttractor != null)
            Object.Destroy(aFX.ParticleAttractor.gameObject);

        aFX.RootObject.transform.localScale = aFX.OriginalScale;
        SlingoPoolManager.Instance.FXPool.ReleaseInstance(aFX.RootObject);
    }

    private IEnumerator PreloadVisualFX(EUIFX aCombatVisualFX)
    {
        UIFXAttribute properties = aCombatVisualFX.GetAttribute<UIFXAttribute>();
        // Enum values without a UIFXAttribute get no pool.
        if (properties == null)
            yield break;

        var path = properties.Path + "/" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed;
        var name = properties.Name;

        RData aRData = SlingoPoolManager.Instance.GetRData(path, name, typeof(GameObject));
        yield return aRData.Load();
        SlingoPoolManager.Instance.FXPool.AddPool(aRData
            , aPoolOption: EPoolType.DefaultPool.PoolOption
            , aStartQuantity: properties.QuantityToPool);
    }

    private void OnPoolLoadingComplete(BelmeZa.PoolGroup aPoolGroup)
    {
        mIsPoolLoadingComplete = true;
    }
}

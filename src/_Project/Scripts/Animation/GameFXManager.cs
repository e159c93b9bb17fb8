/*
 * Runs pooled particle effects on screen. PlayGameFX takes an effect prefab from the FX pool,
 * places it at a screen position through the FX camera, starts its particles and records it in the
 * active list. LateUpdate ages every entry; once an entry's particles have all died or its maximum
 * duration has passed, it invokes the callback, stops the effect and returns it to the pool. The
 * static Instance is the most recently awoken manager and is cleared on destroy.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using ObreVik;
using UnityEngine;

public class GameFXManager: UnityBehaviour
{
    #region instance variables

    // ── Included instance variables ───────────────────────────────────
    public Camera m_FXCamera;

    // ── Native instance variables ─────────────────────────────────────
    static GameFXManager mInstance;

    /// <summary>
    /// Effects currently playing; entries leave only through LateUpdate, StopAllFx or OnDestroy.
    /// </summary>
    List<GameFxSystem> mActiveFXList = new List<GameFxSystem>();

    #endregion

    #region behaviour methods

    protected virtual void Awake ()
    {
        mInstance = this;
    }

    #endregion

    #region accessors

    public static GameFXManager Instance {
        get{ return mInstance;}

    }

    #endregion

    #region unity methods
    protected override void OnDestroy ()
    {
        mInstance = null;
        m_FXCamera = null;

        // Entries are only cleared of their references here; they are not stopped or returned to
        // the pool.
        foreach(GameFxSystem fxSystem in mActiveFXList){
            fxSystem.Destroy();
        }
        mActiveFXList.Clear();
        mActiveFXList = null;

        base.OnDestroy ();
    }

    void LateUpdate ()
    {
        // Iterates backwards so that RemoveAt does not skip the next entry.
        for (int i = mActiveFXList.Count - 1; i >= 0; i--)
        {
            GameFxSystem currentFx = mActiveFXList[i];
            currentFx.TimeElapsed += Time.deltaTime;
            if (!CheckIfParticleSystemIsAlive(currentFx))
            {
                if(currentFx.Callback != null){
                    currentFx.Callback();
                }
                StopFX(currentFx);
                mActiveFXList.RemoveAt(i);
            }

        }
    }

    #endregion
    bool CheckIfParticleSystemIsAlive (GameFxSystem  aFX){

        ParticleSystem [] particleArray = aFX.ParticleSystemList;

        // The duration cap is checked first, so an effect with looping particles still ends. An
        // effect with no particle systems ends on its first LateUpdate.
        if(aFX.TimeElapsed > aFX.MaxDuration){
            return false;
        }

        for(int i = 0; i < particleArray.Length; ++i){
            if(particleArray[i].IsAlive ()){
                return true;
            }
        }

        return false;
    }

    public GameObject PlayGameFX (EUIFX aUIFX, Vector3 aScreenPosition = default(Vector3), float aMaxDuration = 10f, Action aCallback = null)
    {
        UIFXAttribute  uiAttribute = aUIFX.GetAttribute<UIFXAttribute>();

        // The prefab path includes the resolution set currently used by NGUIRetinaManager.
        string path = uiAttribute.Path + "/" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed;
        string name = uiAttribute.Name;

        RData fxRData = SlingoPoolManager.Instance.GetRData(path, name, typeof(GameObject));
        GameObject fxInstance = SlingoPoolManager.Instance.FXPool.GetInstance(fxRData);

        // Scale is recorded before reparenting so StopFX can restore it before the instance goes
        // back to the pool.
        Vector3 origScale = fxInstance.transform.localScale;

        fxInstance.transform.parent = transform;
        fxInstance.transform.position = m_FXCamera.ScreenToWorldPoint(aScreenPosition);
        fxInstance.transform.localRotation = Quaternion.identity;

        ParticleSystem [] particleArray = fxInstance.GetComponentsInChildren<ParticleSystem>();

        mActiveFXList.Add(new GameFxSystem()
        {
            UIFXAttribute = uiAttribute,
            RootObject = fxInstance,
            ParticleSystemList = particleArray,
            Callback = aCallback,
            MaxDuration = aMaxDuration,
            OriginalScale = origScale
        });

        for(int i = 0, endI = particleArray.Length; i < endI; ++i){
            particleArray[i].Play();
            particleArray[i].enableEmission = true;
        }                                                                       


        return fxInstance;
    }

    public void StopAllFx ()
    {
        // Stops and releases every effect without invoking any callbacks.
        for (int i = 0, endI = mActiveFXList.Count; i < endI; ++i)
        {
            StopFX(mActiveFXList[i]);
        }
        mActiveFXList.Clear();
    }

    void StopFX (GameFxSystem  aFX)
    {
        ParticleSystem [] particleArray = aFX.ParticleSystemList;
        for(int i = 0, endI = particleArray.Length; i < endI; ++i){
            particleArray[i].enableEmission = false;
            particleArray[i].Stop ();
        }

        aFX.RootObject.transform.localScale = aFX.OriginalScale;
        SlingoPoolManager.Instance.FXPool.ReleaseInstance(aFX.RootObject);
    }

    class GameFxSystem : IDestroyable{
        public UIFXAttribute UIFXAttribute;
        public GameObject RootObject;
        public ParticleSystem [] ParticleSystemList;
        public float MaxDuration;
        public float TimeElapsed;
        public Action Callback;
        public Vector3 OriginalScale;
        
        public void Destroy ()
        {
            UIFXAttribute = null;
            RootObject = null;
            ParticleSystemList = null;
            Callback = null;
        }
    }
}

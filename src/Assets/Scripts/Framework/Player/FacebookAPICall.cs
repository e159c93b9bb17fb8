/*
 * Sends one Graph API GET request and hands itself to a callback once, either when the response
 * arrives or when an optional timeout runs out first. Whichever comes first calls Destroy, which
 * drops the callback and stops the timeout coroutine, so the other path finds nothing left to do.
 * On timeout the result stays null and IsSuccessful is false.
 */
using UnityEngine;
using System.Collections;
using System;

using Facebook.Unity;

public class FacebookAPICall : IDestroyable
{
    //Constructor
    //---------------------------

    public FacebookAPICall(string aQuery, Action<FacebookAPICall> aCallback, float aTimeoutDuration = 0)
    {
        mCallback = aCallback;
       
        // A duration of zero or less starts no timeout, so only the response can fire the
        // callback.
        if(aTimeoutDuration > 0)
        {
            mTimeoutCoroutine = RunTimeoutCoroutine(aTimeoutDuration);
            BelmeZa.MonoSingleton<AppManager>.Instance.StartCoroutine(mTimeoutCoroutine);
        }

        FB.API(aQuery, HttpMethod.GET, OnFacebookAPICallback);
    }

    // VARIABLES
    //---------------------------

    Action<FacebookAPICall> mCallback;
    IEnumerator             mTimeoutCoroutine;
    IGraphResult            mFBResult;


    // DESTROY
    //---------------------------

    public void Destroy()
    {
        mCallback    = null;
        mFBResult    = null;

        StopTimeoutCoroutine();
    }

    // METHODS
    //---------------------------

    void StopTimeoutCoroutine()
    {
        if(mTimeoutCoroutine != null)
        {
            BelmeZa.MonoSingleton<AppManager>.Instance.StopCoroutine(mTimeoutCoroutine);
            mTimeoutCoroutine = null;   
        }
    }



    // PROPERTIES
    //---------------------------

    public bool IsSuccessful
    {
        // True only when a response arrived before the timeout, and that response may still carry
        // an error.
        get { return mFBResult != null; } 
    }

    public IGraphResult Result
    {
        get { return mFBResult; }
    }


    // CALLBACKS
    //---------------------------

    void OnFacebookAPICallback(IGraphResult aFBResult)
    {
        if(mCallback != null)
        {
            mFBResult = aFBResult;
            mCallback(this);

            Destroy();
        }
    }



    // COROUTINE
    //---------------------------

    IEnumerator RunTimeoutCoroutine(float aTimeoutDuration)
    {
        yield return new WaitForSeconds(aTimeoutDuration);
        mCallback(this);
        
        Destroy();
    }
}

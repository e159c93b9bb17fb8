/*
 * Routes deep links with the slingoblast scheme to NotificationModule.OnAction, passing the URL's
 * query without its leading '?'. Links come from a URL ThanosManager already holds at Start and
 * from its OnDeepLink event. If no user profile is loaded yet, the query is kept and Update
 * delivers it once the profile appears.
 */
using UnityEngine;
using Thanos.Core;
using BelmeZa;

public class DeepLinkHandler : MonoBehaviour
{
    private bool mDeepLinkReceived;
    private string mDeepLinkQuery;

    private void Start()
    {
        DontDestroyOnLoad( gameObject );

        if( !string.IsNullOrEmpty( ThanosManager.Instance.DeepLinkUrl ) )
        {
            OnDeepLink( ThanosManager.Instance.DeepLinkUrl );
        }

        ThanosManager.Instance.OnDeepLink += OnDeepLink;
    }

    private void Update()
    {
        if( mDeepLinkReceived && MonoSingleton<ProfileModule>.Instance.UserProfile != null )
        {
            MonoSingleton<NotificationModule>.Instance.OnAction( mDeepLinkQuery );
            mDeepLinkQuery = string.Empty;
            mDeepLinkReceived = false;
        }
    }

    public void OnDeepLink( string url )
    {
        Logger.Log( ELogCategory.Notification, "[SlingoMain] OnDeepLink: " + url, ELogLevel.Info, false );

        // System.Uri throws for a string it cannot parse as an absolute URI.
        var lUrl = new System.Uri( url );
        if( lUrl.Scheme == "slingoblast" )
        {
            var lFullQuery = lUrl.Query;
            if( !string.IsNullOrEmpty( lFullQuery ) )
            {
                if( MonoSingleton<ProfileModule>.Instance.UserProfile != null )
                {
                    MonoSingleton<NotificationModule>.Instance.OnAction( lFullQuery.Substring( 1 ) );
                }
                else
                {
                    // Only one pending query is held, so another link that arrives before the
                    // profile loads replaces it.
                    mDeepLinkReceived = true;
                    mDeepLinkQuery = lFullQuery.Substring( 1 );
                }
            }
        }
    }
}

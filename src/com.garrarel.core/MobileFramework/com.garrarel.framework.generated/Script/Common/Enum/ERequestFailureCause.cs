using System;

/// <summary>
/// An enumeration of errors that could possibly occured during request.
/// </summary>
public enum ERequestFailureCause
{
    /// <summary>
    /// None is zero, so a default value means no failure. The other values count up from 1 in
    /// declaration order: Unknown is 1, RequestTimedOut is 10 and DuplicateConnection is 11.
    /// Inserting a cause shifts every later value.
    /// </summary>
    None = 0,

    /// <summary>
    /// Something went wrong.  It's not known what happened. When this occurs, it's recommended to show a general error message to the player with an option to retry.
    /// </summary>
    Unknown,

    /// <summary>
    /// An invalid playerId/serverKey/email/password combination was provided.  Unauthorized.
    /// </summary>
    Unauthorized,

    /// <summary>
    /// Either the API URL was entered incorrectly, DNS server is unable to provide an IP address for the supplied hostname or the game server is down.
    /// </summary>
    ServerNotFound,

    /// <summary>
    /// You weren't authenticated.  This occurs when you attempt to make a request to the game servers before you have been authenticated.
    /// </summary>
    NotAuthenticated,

    /// <summary>
    /// An invalid request Uri was requested.  Make sure you're making a successful authentication request before making any API calls.  Then check the Uri you specified to be sure it's correct.
    /// </summary>
    ResourceNotFound,

    /// <summary>
    /// A generic server error occurred that we don't have an explicit handler for.
    /// </summary>
    ServerError,

    /// <summary>
    /// One or more arguments were invalid or missing.
    /// </summary>
    PreconditionFailed,

    /// <summary>
    /// An exception occured during response parsing
    /// </summary>
    ResponseParsingFailed,

    /// <summary>
    /// Internet connection is lost
    /// </summary>
    ConnectionLost,

    /// <summary>
    /// Request timed out
    /// </summary>
    RequestTimedOut,

    /// <summary>
    /// Attempting to start another connection while one is already ongoing with same tag
    /// </summary>
    DuplicateConnection
}

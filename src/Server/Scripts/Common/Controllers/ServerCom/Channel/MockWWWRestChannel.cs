/*
 * Serves canned responses in place of the server for chosen request types. Request<T> looks up the
 * request's exact runtime type in a map filled by CreateMocks in the constructor. On a hit, it
 * delivers the registered response through AppManager.DelayCall after the configured delay; any
 * other request takes the WWWRestChannel path. The same response object is handed to every
 * matching request, and the mocked path skips the authentication check.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A WWW REST channel specialized in serving mock responses.
/// Each request that warrant a reply will check if there is a mock response registered for that type.
/// If found, the response is sent with a default delay.
/// </summary>
public class MockWWWRestChannel : WWWRestChannel
{
	#region Constants

	/// <summary>
	/// These hide the base class's constants of the same name within this class.
	/// </summary>
	private const string REQUEST_LOG_STRING = "Mock Request >> {0}";
	private const string RESPONSE_LOG_STRING = "Mock Response >> {0}";

	#endregion

	#region Variables

	/// <summary>
	/// Keyed by exact runtime request type; a subclass of a registered request type does not match.
	/// </summary>
	private Dictionary<Type, AbstractResponse> mMockTypeToResponseMap = new Dictionary<Type, AbstractResponse>();

	private float mDefaultResponseDelay;

	#endregion

	#region Methods

	/// <summary>
	/// The delay is passed unchanged to AppManager.DelayCall for every mocked reply.
	/// </summary>
	public MockWWWRestChannel(float aDefaultResponseDelay = 0.2f) : base()
	{
		mDefaultResponseDelay = aDefaultResponseDelay;

		CreateMocks();
	}

	/// <summary>
	/// The map is emptied and dropped before base cleanup removes subscribers and headers.
	/// </summary>
	public override void Destroy()
	{
		mMockTypeToResponseMap.Clear();
		mMockTypeToResponseMap = null;

		base.Destroy();
	}

	public override void Request<T>(PendingServerRequest aRequest)
	{
		if(IsMockedResponse(aRequest.AbstractRequest))
		{
			string logString = string.Format(REQUEST_LOG_STRING, aRequest.AbstractRequest);
			LogRequest(logString, ELogLevel.Info);

			SendMockedResponse(aRequest.AbstractRequest, (aResponse)=>
			{
				// The registered response must be assignable to T, or this cast throws when the
				// delayed call fires.
				aRequest.InvokeCallback((T)aResponse);
			});
		}
		else
		{
			base.Request<T>(aRequest);
		}
	}
	#endregion

	#region Helpers

	/// <summary>
	/// A second registration for the same type is ignored with a warning, so the first response
	/// stays.
	/// </summary>
	public void RegisterMockResponse(Type aTriggerRequestType, AbstractResponse aResponse)
	{
		if(mMockTypeToResponseMap.ContainsKey(aTriggerRequestType))
		{
			Logger.Log(ELogCategory.Utils, "Mock Type '" + aTriggerRequestType + "' already registered.", ELogLevel.Warning, false);
			return;
		}

		mMockTypeToResponseMap.Add(aTriggerRequestType, aResponse);
	}

	private bool IsMockedResponse(Type aTriggerRequestType)
	{
		return mMockTypeToResponseMap.ContainsKey(aTriggerRequestType);
	}

	private bool IsMockedResponse(AbstractRequest aServerRequest)
	{
		return IsMockedResponse(aServerRequest.GetType());
	}

	private void SendMockedResponse(AbstractRequest aServerRequest, Action<AbstractResponse> aCallback)
	{
		// The indexer throws for unregistered types, so callers check IsMockedResponse first.
		AbstractResponse response = mMockTypeToResponseMap[aServerRequest.GetType()];

		SendMockedResponse(response, aCallback);
	}

	private void SendMockedResponse(AbstractResponse aServerResponse, Action<AbstractResponse> aCallback)
	{	
		Action mockedCallback = delegate
		{
			string logString = string.Format(RESPONSE_LOG_STRING, aServerResponse);
			LogResponse(logString, ELogLevel.Info);

			aCallback(aServerResponse);
		};

		// Logging and the callback both happen inside the delayed call, not at request time.
		BelmeZa.MonoSingleton<AppManager>.Instance.DelayCall(mockedCallback, mDefaultResponseDelay);
	}

	#endregion

	#region Mock Responses

	/// <summary>
	/// Fills the map with one response per supported request type; the inventory mock holds five
	/// items, and the others use default fields or empty lists.
	/// </summary>
	private void CreateMocks()
	{
		RegisterMockResponse(typeof(AuthenticateEmailRequest), new AuthenticateEmailResponse
		{
			UserDatabaseId = 0,
			Token = "ABCDE"
		});

		RegisterMockResponse(typeof(GetServerTimeRequest), new GetServerTimeResponse
		{
			MillisecondsSinceUnixEpoch = 0
		});
		
		GetUserProfileResponse emptyUserProfileResponse = new GetUserProfileResponse();
		RegisterMockResponse(typeof(GetUserProfileRequest), emptyUserProfileResponse);
		
		GetUserInventoryResponse emptyUserInventoryResponse = new GetUserInventoryResponse();
		emptyUserInventoryResponse.ItemsList = new List<InventoryItem>();
		emptyUserInventoryResponse.ItemsList.Add(new InventoryItem() { ItemTemplateId = EItemTemplateId.XP, Quantity = 100 });
		emptyUserInventoryResponse.ItemsList.Add(new InventoryItem() { ItemTemplateId = EItemTemplateId.RINGO, Quantity = 0 });
		emptyUserInventoryResponse.ItemsList.Add(new InventoryItem() { ItemTemplateId = EItemTemplateId.SLINGO_VISION, Quantity = 1 });
		emptyUserInventoryResponse.ItemsList.Add(new InventoryItem() { ItemTemplateId = EItemTemplateId.CHERUBS_ARROWS, Quantity = 1 });
		emptyUserInventoryResponse.ItemsList.Add(new InventoryItem() { ItemTemplateId = EItemTemplateId.DEVILS_LUCK, Quantity = 1 });
		
		RegisterMockResponse(typeof(GetUserInventoryRequest), emptyUserInventoryResponse);
		
		RegisterMockResponse(typeof(GetUserChallengesRequest), new GetUserChallengesResponse
		{
			ChallengeList = new List<ChallengeEntry>()
		});

		RegisterMockResponse(typeof(GetEmailAddressStatusRequest), new GetEmailAddressStatusResponse());
		RegisterMockResponse(typeof(ResetEmailUserPasswordRequest), new ResetEmailUserPasswordResponse());

		RegisterMockResponse(typeof(SignUserOutRequest), new SignUserOutResponse());
	}

	#endregion
}

/*
 * Prepares the settings screen for a one-versus-one challenge. It fills three reels (challenge,
 * positive, negative) with modifiers drawn from weighted sections, runs the spin and paid-respin
 * flow, and buys the challenge itself. Initialize reads user and opponent data, builds fallback
 * sections from template stage 4, seeds CentralizedRandom with the challenge seed and asks the
 * server for a stage. The response handler rebuilds the sections for that stage, sets
 * _isServerReady and calls OnRequiredDataFetched, which sets the startup reel and button state.
 * Respins and challenge purchases subscribe a handler to a module event before each request, and
 * the handler unsubscribes when it runs. Results reach listeners through OnSpinStarted,
 * OnChallengePurchased and RaiseModelUpdated.
 */
#define LOG_ALL
using System;
using System.Collections.Generic;
using System.Linq;
using com.garrarel.slingo.templates;
using com.garrarel.snowstorm.template;
using Facebook.Unity;
using BelmeZa;
using ObreVik;
using UnityEngine;
using allalor.common.patterns;

	/// <summary>
	/// Model behind the match settings screen; the BaseModel hook OnRequiredDataFetched is passed
	/// on to the base only after the server stage response has been handled.
	/// </summary>
	public class MatchSettingsModel : BaseModel
    {
		/// <summary>
		/// Fixed reel count, matching the three sections built and drawn per spin: challenge,
		/// positive and negative.
		/// </summary>
		private const int REELS_COUNT = 3;

		public event Action OnSpinStarted;
		public event Action<EChallengeErrorCode> OnChallengePurchased;

		/// <summary>
		/// Both properties read the active challenge on every access instead of caching it, so they
		/// follow whichever challenge the flow controller holds at that moment.
		/// </summary>
		public bool IsChallengeCreatedByUser { get { return (ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge.IsChallengeCreatedByUser); } }
		public EChallengeType ChallengeType { get { return ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge.ChallengeType; } }

	    public int ReelsCount { get { return REELS_COUNT; } }
        public MatchSettingsReelsSharedData ReelsSharedData { get { return _reelsSharedData; } }        

		public IOpponent Opponent { get { return _challengeOpponent; } }
		public string Username { get { return _username; } }
		public int UserLevel { get { return _userLevel; } }

		public string OpponentFacebookId { get { return _opponentFacebookId; } }
		public long OpponentUniqueId { get { return _opponentUniqueId; } }
		public string OpponentUsername { get { return _opponentUsername; } }
		public int OpponentLevel { get { return _opponentLevel; } }
			
		/// <summary>
		/// Unlike ReelsCount, this counts the results actually drawn: 0 until
		/// GenerateNewGridResults first runs, then 3.
		/// </summary>
		public int NumberOfReels { get { return _gridResultItemList.Count; } }
		public int CurrentStage { get { return _currentStage; } }

		public bool IsSpinButtonEnabled { get { return _isSpinButtonEnabled; } }
		public bool IsPlayButtonEnabled { get { return _isPlayButtonEnabled; } }

		public bool IsFirstSpin { get { return _isFirstSpin; } }
		public bool IsFreeRespin { get { return _isFreeRespin; } }
		public int RespinCost { get { return _respinCost; } }

		public bool IsChallengePurchasePending { get { return _isChallengePurchasePending; } }
		public int ChallengeCost { get { return _challengeCost; } }

		/// <summary>
		/// Leaving warns once any spin has happened, or when the match was launched from a retry,
		/// even before a spin.
		/// </summary>
		public bool IsBackButtonTriggeringWarning { get { return (!_isFirstSpin || MatchLauncher.IsFromRetry); } }
		/// <summary>
		/// Tooltips need both an enabled spin button and drawn reels; before the first draw the
		/// list is empty and this is false.
		/// </summary>
		public bool IsTooltipAvailable { get { return _isSpinButtonEnabled && (_gridResultItemList.Count > 0); } }

        /// <summary>
        /// Gate for OnRequiredDataFetched; it stays false until CreatePossibleGridResults has
        /// handled the stage response.
        /// </summary>
        private bool _isServerReady = false;

		private IOpponent _challengeOpponent;
		private string _username;
		private int _userLevel;
		private long _opponentUniqueId;
		private string _opponentFacebookId;
		private string _opponentUsername;
		private int _opponentLevel;

		/// <summary>
		/// Neutral penalty that FilterPenaltyModifier puts on the third reel in place of a drawn
		/// penalty.
		/// </summary>
		private AbstractMatchModifier _emptyPenalty;
		/// <summary>
		/// Holds at most three sections, indexed 0 challenge, 1 positive, 2 negative; every builder
		/// clears it before adding them in that order.
		/// </summary>
		private List<GridResultSection> _gridResultSectionList = new List<GridResultSection>();
		/// <summary>
		/// Drawn results in reel order, with the same indices as the section list.
		/// </summary>
		private List<GridResultItem> _gridResultItemList = new List<GridResultItem>();
		private MatchSettingsReelsSharedData _reelsSharedData;
		/// <summary>
		/// _defaultStage indexes the template stages in SetFallbackModifiers, so the stage list
		/// needs at least five entries. _currentStage is overwritten by the server stage on
		/// success.
		/// </summary>
		private int _currentStage = 0, _defaultStage = 4;

		private bool _isSpinButtonEnabled, _isPlayButtonEnabled;
		private bool _isFirstSpin, _isFreeRespin;
		private int _respinCost;

		private bool _isChallengePurchasePending;
		private int _challengeCost;

		// *************************************************************
		// LIFECYCLE

		protected override void Destroy()
        {
			// Dropping all subscribers so that views registered on these events are not kept
			// referenced after the model is gone.
			OnSpinStarted = null;
			OnChallengePurchased = null;

			// Each section is destroyed before the list is cleared, because clearing alone would
			// only drop the references.
			foreach (GridResultSection grid in _gridResultSectionList)
            {
				grid.Destroy();
			}

			_gridResultSectionList.Clear();
			_gridResultItemList.Clear();

            // Relies on Initialize having created the shared reel data.
            _reelsSharedData.Destroy();			
		}

        public override void Initialize()
        {			
			// Order matters: opponent data must be read before InitializeResultsManagement,
			// because RequestConfigStage sends _opponentUniqueId. The fallback sections are built
			// before the request, so spins have sections to draw from even if the response is a
			// failure.
			FetchUserInformation();
			FetchOpponentInformation();

			SetFallbackModifiers();
			InitializeResultsManagement();
			InitializeSpinManagement();
			InitializeChallengeManagement();
            InitializeReelsSharedData();
        }

        protected override void OnRequiredDataFetched()
        {
            // Ignores calls made before the stage response has been handled, so startup state is
            // never computed from incomplete sections.
            if (!_isServerReady)
                return;

            // Startup reels and button flags are set before the base handling runs.
            InitializeStartupState();

			base.OnRequiredDataFetched ();
        }

        // *************************************************************
        // SPINS

        public void Spin()
		{
			// The first spin is free and disables both buttons at once. Every later spin goes
			// through the respin purchase path, which disables them only after a successful
			// purchase.
			if (_isFirstSpin) 
			{
				_isSpinButtonEnabled = false;
				_isPlayButtonEnabled = false;

                SpinFirst();
			} 
			else 
			{
				Respin();
			}
		}

		private void SpinFirst()
		{
			_isFirstSpin = false;
            
			GenerateNewGridResults ();

			RaiseSpinStarted ();
			RaiseModelUpdated ();
		}

		private void Respin()
		{
			// A free daily respin is checked against a cost of 0, otherwise against the configured
			// respin cost.
			int respinCost = (_isFreeRespin) ? (0) : (_respinCost);

			if (MonoSingleton<InventoryModule>.Instance.UserCoins.IsEnoughFund(respinCost))
            {
				// The waiter is shown and the completion handler subscribed before the purchase
				// starts, so the result is caught even if it arrives at once.
				MonoSingleton<WaiterManager>.Instance.DisplayWaiter (EScreens.Waiter.BasicWaiter);
				MonoSingleton<PurchaseModule>.Instance.OnPurchaseComplete += OnRespinPurchased;
				MonoSingleton<PurchaseModule>.Instance.PurchaseRespin ();
			} 
			else 
			{
                // With too few coins the currency shop opens; its close callback can still start
                // the respin if the user now has enough.
                ShopCurrencyPopupData shopCurrencyPopupData = new ShopCurrencyPopupData();
                shopCurrencyPopupData.IsFromLackOfFunds = true;
                shopCurrencyPopupData.PopupClosedCallback = OnShopCurrencyPopupClosedFromRespin;

				ShopCurrencyUtil.OpenCurrencyShop(shopCurrencyPopupData);
			}
		}

		private void OnShopCurrencyPopupClosedFromRespin(EPopupResult aPopupResult)
		{
			// Retries only when the shop closed with Okay and the coins now cover the paid respin
			// cost, then follows the same waiter, subscribe and purchase steps as Respin.
			if (aPopupResult == EPopupResult.Okay && MonoSingleton<InventoryModule>.Instance.UserCoins.IsEnoughFund(_respinCost))
			{
				MonoSingleton<WaiterManager>.Instance.DisplayWaiter (EScreens.Waiter.BasicWaiter);
				MonoSingleton<PurchaseModule>.Instance.OnPurchaseComplete += OnRespinPurchased;
				MonoSingleton<PurchaseModule>.Instance.PurchaseRespin ();
			}
		}

		private void OnRespinPurchased(EPurchaseErrorCode aErrorCode)
		{
			// The waiter is hidden and the handler unsubscribed before the result is checked, so
			// each subscription handles exactly one completion, whether it failed or succeeded.
			MonoSingleton<WaiterManager>.Instance.HideWaiter (EScreens.Waiter.BasicWaiter);
			MonoSingleton<PurchaseModule>.Instance.OnPurchaseComplete -= OnRespinPurchased;

			if (aErrorCode != EPurchaseErrorCode.Success)
			{
				MonoSingleton<PopupManager>.Instance.DisplayGenericError ();
			} 
			else 
			{
				// The daily free respin is consumed only after the purchase succeeds. A paid
				// respin logs the spend and deducts RespinCost coins locally at that point.
				if (_isFreeRespin)
                {
					_isFreeRespin = false;
					MonoSingleton<ProfileModule>.Instance.ConsumeDailyFreeRespin ();
				} 
				else 
				{
					MonoSingleton<AdModule>.Instance.PellaNoBI.LogSpentRingos(EGHBIString.CurrencySpentRespin, EGHBIString.CurrencyRingos, RespinCost, EGHBIString.LocationMatchSettingsScreen, EGHBIString.CurrencySpentRespin);					

					MonoSingleton<InventoryModule>.Instance.ReduceCurrency(ECurrencyType.Coins, RespinCost);
				}

                // Both buttons stay off until EnableButtons is called.
                _isSpinButtonEnabled = false;
                _isPlayButtonEnabled = false;

                ExecuteRespin ();
			}
		}
			
		private void ExecuteRespin()
		{
			// A fresh seed is stored on the challenge and then resets CentralizedRandom, so the
			// draw in GenerateNewGridResults follows this new seed. The unstarted-challenge save
			// reads the seed from the challenge, so it must run after UpdateRandomSeed.
			int newSeed = ChallengeModule.Instance.CreateRandomSeed();

			ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge.UpdateRandomSeed(newSeed);
			CentralizedRandom.Reset(newSeed);

			UpdateUnstartedRandomChallenge();

            GenerateNewGridResults();

			RaiseSpinStarted ();
			RaiseModelUpdated ();            
		}

		private void RaiseSpinStarted()
		{
			// Raised only when someone has subscribed.
			if (OnSpinStarted != null)
				OnSpinStarted ();
		}

		// *************************************************************
		// PURCHASE

		public void ChallengePurchase()
		{
			// Blocks a second purchase while one is in flight; OnChallengePurchaseComplete clears
			// the flag.
			if (_isChallengePurchasePending)
				return;

			// Four purchase paths, split by who created the challenge and by friend or random
			// type. _challengeCost was chosen along the same split in
			// InitializeChallengeManagement.
			if (MonoSingleton<InventoryModule>.Instance.UserCoins.IsEnoughFund(_challengeCost))
			{				
				_isChallengePurchasePending = true;

				if (IsChallengeCreatedByUser) 
				{
					if (ChallengeType == EChallengeType.Friend) 
					{
						ChallengeFriendPurchase ();
					} 
					else 
					{
						ChallengeRandomPurchase ();
					}
				}
                else
                {
                    if (ChallengeType == EChallengeType.Friend)
                    {
                        ChallengeFriendResponsePurchase();                        
                    }
                    else
                    {
                        ChallengeRandomResponsePurchase();
                    }
                }
			}
            else
            {                
                // With too few coins the shop opens, and closing it with Okay and enough coins
                // calls ChallengePurchase again.
                ShopCurrencyUtil.OpenCurrencyShop(OnShopCurrencyPopupClosedFromChallengePurchase);
            }

		}		

		private void ChallengeFriendPurchase()
		{
			// Each purchase path subscribes the shared completion handler before its request, and
			// the handler removes that subscription when it runs.
			ChallengeModule.Instance.OnChallengePurchase += OnChallengePurchaseComplete;

			ChallengeModule.Instance.ChallengeFriendPurchase ();
		}

		private void ChallengeRandomPurchase()
		{
			ChallengeModule.Instance.OnChallengePurchase += OnChallengePurchaseComplete;

			ChallengeModule.Instance.ChallengeRandomPurchase ();
		}

		private void ChallengeFriendResponsePurchase()
		{
			ChallengeModule.Instance.OnChallengePurchase += OnChallengePurchaseComplete;

            ChallengeModule.Instance.ChallengeFriendResponsePurchase();
		}

		private void ChallengeRandomResponsePurchase()
		{
			ChallengeModule.Instance.OnChallengePurchase += OnChallengePurchaseComplete;

            ChallengeModule.Instance.ChallengeRandomResponsePurchase();
		}

        /// <summary>
        /// Re-enters ChallengePurchase, which repeats the pending and funds checks before buying.
        /// </summary>
        private void OnShopCurrencyPopupClosedFromChallengePurchase(EPopupResult aPopupResult)
        {
            if (aPopupResult == EPopupResult.Okay && MonoSingleton<InventoryModule>.Instance.UserCoins.IsEnoughFund(_challengeCost))
            {
                ChallengePurchase();
            }
        }

		/// <summary>
		/// The subscription and the pending flag are cleared whatever the result, so a failed
		/// purchase can be retried.
		/// </summary>
		private void OnChallengePurchaseComplete(EChallengeErrorCode aErrorCode)
		{
			ChallengeModule.Instance.OnChallengePurchase -= OnChallengePurchaseComplete;

			_isChallengePurchasePending = false;

			// Coins are deducted locally only on Success; listeners receive the error code in both
			// branches.
			if (aErrorCode == EChallengeErrorCode.Success)
            {
				MonoSingleton<AdModule>.Instance.PellaNoBI.LogSpentRingos(EGHBIString.SourceChallenge, EGHBIString.CurrencyRingos, ChallengeCost, EGHBIString.LocationMainMenu, EGHBIString.SourceChallenge);

				MonoSingleton<InventoryModule>.Instance.ReduceCurrency(ECurrencyType.Coins, ChallengeCost);

				RaiseChallengePurchased(aErrorCode);
			}
            else
            {
				RaiseChallengePurchased(aErrorCode);
			}
		}

		private void OpenNotEnoughRingosPopup()
		{
            // Builds a generic message popup from the not-enough-funds title and message ids.
            GenericMessagePopupData popupData = new GenericMessagePopupData();
            popupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EMatchsettingsStringId.MATCHSETTINGS_ERROR_NOT_ENOUGH_FOUNDS_TITLE);
            popupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EMatchsettingsStringId.MATCHSETTINGS_ERROR_NOT_ENOUGH_FOUNDS_MESSAGE);

			MonoSingleton<PopupManager>.Instance.ShowPopup (popupData);
		}

		private void RaiseChallengePurchased(EChallengeErrorCode aError)
		{
			if (OnChallengePurchased != null)
				OnChallengePurchased (aError);
		}

		// *************************************************************
		// INTERFACE

		public void EnableButtons()
		{			
			// Turns both buttons back on after a spin or after startup disabled play, then
			// notifies listeners.
			_isSpinButtonEnabled = true;
			_isPlayButtonEnabled = true;

			RaiseModelUpdated ();
		}

		public GridResultItem GetMatchModifierAtIndex(int aReelIndex)
		{
			// Any index at or past the drawn count returns null; while nothing is drawn, every
			// index returns null.
			if (aReelIndex >= _gridResultItemList.Count)
				return null;

			return _gridResultItemList [aReelIndex];
		}

		public string GetTooltipHeaderAtIndex(int aReelIndex)
		{
			// Returns an empty string before any reels are drawn; otherwise the title is taken
			// from the modifier type on that reel.
			if (_gridResultItemList.Count > 0)
			{
				GridResultItem gridResult = GetMatchModifierAtIndex (aReelIndex);
				EMatchModifierType modifierType = gridResult.MatchModifier.MatchModifierType;

				return GetReelHeader (modifierType);
			}

			return string.Empty;
		}

		public string GetTooltipDescriptionAtIndex(int aReelIndex)
		{
			// Same guard as the header; the description text comes from the modifier type on that
			// reel.
			if (_gridResultItemList.Count > 0)
			{
				GridResultItem gridResult = GetMatchModifierAtIndex (aReelIndex);
				EMatchModifierType modifierType = gridResult.MatchModifier.MatchModifierType;

				return GetReelDescription (modifierType);
			}

			return string.Empty;
		}

		// *************************************************************
		// INIT DATA RETRIEVAL

		private void FetchUserInformation()
		{
            // Local profile and inventory values, read once during Initialize.
            _username = MonoSingleton<ProfileModule>.Instance.UserName;
            _userLevel = MonoSingleton<InventoryModule>.Instance.GetUserLevel();
		}

		private void FetchOpponentInformation()
		{
			// The opponent comes from the active challenge taken as a OneVsOneChallenge.
			_challengeOpponent = (ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge as OneVsOneChallenge).Opponent;

			if (_challengeOpponent != null)
            {
				// Only Facebook players are cast to HumanOpponent to read a Facebook id; any other
				// opponent gets an empty string.
				if (_challengeOpponent.IsFacebookPlayer)
                {
					_opponentFacebookId = ((HumanOpponent)_challengeOpponent).FacebookId;
				}
                else
                {
					_opponentFacebookId = string.Empty;
				}

				_opponentUniqueId = _challengeOpponent.UniqueUserId;
				_opponentUsername = _challengeOpponent.Username;
				_opponentLevel = _challengeOpponent.Level;
			} else {
				// With no opponent, the opponent fields keep their defaults, so RequestConfigStage
				// sends an opponent id of 0.
				BelmeZa.Debug.Log("MAD :: ERROR :: FetchOpponentInformation() --> mChallengeOpponent was NULL");
			}
		}

		// *************************************************************
		// INIT STARTUP

        private void InitializeResultsManagement()
        {
			// Seeding from the challenge seed before any draw means the first reel results follow
			// that seed.
			CentralizedRandom.Reset(ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge.RandomSeed);
            RequestConfigStage ();
		}

        private void RequestConfigStage()
        {
            // The request carries only the opponent id; CreatePossibleGridResults receives the
            // response.
            DynamicStageRequest config = new DynamicStageRequest();
            config.opponentId = _opponentUniqueId;
            MonoSingleton<ServerComManager>.Instance.Request<DynamicStageResponse>(config, CreatePossibleGridResults);
        }

		private void InitializeSpinManagement()
		{			
			// The first spin is marked pending and spinning is allowed; the free-respin check runs
			// once here, not before each respin.
			_isFirstSpin = true;
			_isSpinButtonEnabled = true;

			_isFreeRespin = CheckIfUserHasFreeRespin ();
			// The respin price comes from the first RespinConfiguration template.
			_respinCost = (Singleton<TemplateManager>.Instance.GetFirstTemplate<RespinConfiguration>()).cost;
		}

		/// <summary>
		/// Picks the price from ChallengeConfig: creating a friend match or a random match, or
		/// answering one. It also clears any pending purchase flag.
		/// </summary>
		public void InitializeChallengeManagement()
		{
			_isChallengePurchasePending = false;

			if (IsChallengeCreatedByUser) 
			{
				if (ChallengeType == EChallengeType.Friend) 
				{
					_challengeCost = (Singleton<TemplateManager>.Instance.GetFirstTemplate<ChallengeConfig>().friendMatchCost);
				} 
				else 
				{
					_challengeCost = (Singleton<TemplateManager>.Instance.GetFirstTemplate<ChallengeConfig>().randomMatchCost);
				}
			} 
			else 
			{
				if (ChallengeType == EChallengeType.Friend) 
				{
					_challengeCost = (Singleton<TemplateManager>.Instance.GetFirstTemplate<ChallengeConfig>().friendMatchResponseCost);
				} 
				else 
				{
					_challengeCost = (Singleton<TemplateManager>.Instance.GetFirstTemplate<ChallengeConfig>().randomMatchResponseCost);
				}
			}
		}

        private void InitializeReelsSharedData()
        {
            _reelsSharedData = new MatchSettingsReelsSharedData();
        }

        private void InitializeStartupState()
        {
            // A challenge received from another player, or any retried challenge, gets its reels
            // drawn now with play enabled. A challenge the user is creating fresh saves its
            // unstarted random data and waits, with play disabled, for the first spin.
            bool isChallengeRetried = ChallengeModule.Instance.ChallengeFlowController.IsRetried;

            if (!IsChallengeCreatedByUser || isChallengeRetried)
            {
                GenerateNewGridResults();

                _isPlayButtonEnabled = true;
            } 
			else 
			{				
				UpdateUnstartedRandomChallenge ();

                _isPlayButtonEnabled = false;
			}
		}

		// *************************************************************
		// CONFIG

        private void CreatePossibleGridResults(DynamicStageResponse serverResponse)
        {
            // The neutral penalty is set on this path too, because the success branch never runs
            // SetFallbackModifiers.
            _emptyPenalty = new NumericMatchModifier(EMatchModifierType.PenaltyNone, 0);

            // A failed response falls back to the default stage and still marks the server ready
            // and runs startup, so the screen never waits forever for a usable response.
            if (!serverResponse.IsSuccess)
            {
                UnityEngine.Debug.LogWarning("MatchSettingsModel.SetFallbackModifiers - IsSuccess: " + serverResponse.IsSuccess);
                SetFallbackModifiers();
                _isServerReady = true;
                OnRequiredDataFetched();
                return;
            }
            else
            {
                switch (serverResponse.StatusCode)
                {
                    case EResponseStatusCode.Success:
                        // Drops the fallback sections built in Initialize before adding the three
                        // sections for the server stage.
                        _gridResultSectionList.Clear();
                        _gridResultItemList.Clear();

                        // The server stage is used directly as an index into the template stages,
                        // so it must lie within that list.
                        _currentStage = serverResponse.stage;
                        
                        DynamicMatchSettingConfig boosts = Singleton<TemplateManager>.Instance.GetFirstTemplate<DynamicMatchSettingConfig>();

                        AddChallengeModifier(boosts.stages[_currentStage].challenge);
                        AddPositiveModifier(boosts.stages[_currentStage].positive);
                        AddNegativeModifier(boosts.stages[_currentStage].negative);
                        break;
                    default:
                        // Any status other than Success also uses the fallback sections, then
                        // falls through to the same ready and startup steps below.
                        UnityEngine.Debug.LogWarning("MatchSettingsModel.SetFallbackModifiers - StatusCode: " + serverResponse.StatusCode);
                        SetFallbackModifiers();
                        break;
                }            
            }


            _isServerReady = true;

            OnRequiredDataFetched();
        }

        private void SetFallbackModifiers()
        {
            // Rebuilds the three sections from template stage _defaultStage (4), clearing any
            // earlier ones first.
            UnityEngine.Debug.Log("MatchSettingsModel.SetFallbackModifiers");
            _gridResultSectionList.Clear();
            _gridResultItemList.Clear();

            DynamicMatchSettingConfig boosts = Singleton<TemplateManager>.Instance.GetFirstTemplate<DynamicMatchSettingConfig>();

            AddChallengeModifier(boosts.stages[_defaultStage].challenge);
            AddPositiveModifier(boosts.stages[_defaultStage].positive);
            AddNegativeModifier(boosts.stages[_defaultStage].negative);

            _emptyPenalty = new NumericMatchModifier(EMatchModifierType.PenaltyNone, 0);
        }

        private void AddChallengeModifier(ModifierChallengeTemplate modifierTemplate)
        {
            GridResultSection currentSection = new GridResultSection();

            // Five gameplay outcomes, each a single item whose first argument is the matching
            // template value. Unlike the other sections, this one holds items directly rather than
            // groups.
            AbstractMatchModifier matchModifier = new GameplayMatchModifier(EMatchModifierType.GameplayNone);
            currentSection.AddPossibility(new GridResultItem((float)modifierTemplate.challenge_Normal, matchModifier));

            matchModifier = new GameplayMatchModifier(EMatchModifierType.GameplayReelRespin);
            currentSection.AddPossibility(new GridResultItem((float)modifierTemplate.challenge_ReelRespin, matchModifier));
            matchModifier = new GameplayMatchModifier(EMatchModifierType.GameplayBlockerPenalty);
            currentSection.AddPossibility(new GridResultItem((float)modifierTemplate.challenge_BlockerPenalty, matchModifier));
            matchModifier = new GameplayMatchModifier(EMatchModifierType.GameplayPatternBlocker);
            currentSection.AddPossibility(new GridResultItem((float)modifierTemplate.challenge_PatternBlocker, matchModifier));
            matchModifier = new GameplayMatchModifier(EMatchModifierType.GameplayVoidCell);
            currentSection.AddPossibility(new GridResultItem((float)modifierTemplate.challenge_VoidCells, matchModifier));

            _gridResultSectionList.Add(currentSection);
        }

        private void AddPositiveModifier(ModifierPositiveTemplate modifierTemplate)
        {
            // Three groups (points, time, special), each weighted by its template field. Example:
            // two boosts and three specials give 2 point items, 2 time items and 3 special
            // subgroups of 2 items each.
            List<AbstractGridResult> gridResultList = new List<AbstractGridResult>();
            GridResultSection currentSection = new GridResultSection();

            gridResultList = GetGridResultByModifier(EMatchModifierType.BonusPoint, modifierTemplate.boost);
            currentSection.AddPossibility(new GridResultGroup((float)modifierTemplate.modifier_Points, gridResultList));

            gridResultList = GetGridResultByModifier(EMatchModifierType.BonusTime, modifierTemplate.boost);
            currentSection.AddPossibility(new GridResultGroup((float)modifierTemplate.modifier_Time, gridResultList));

            gridResultList = GetGridResultBySpecialModifier(modifierTemplate.specialModifier, modifierTemplate.boost);
            currentSection.AddPossibility(new GridResultGroup((float)modifierTemplate.modifier_Special, gridResultList));        

            _gridResultSectionList.Add(currentSection);
        }

        private void AddNegativeModifier(ModifierNegativeTemplate modifierTemplate)
        {
            // Same layout as the positive section, but with penalty point and time types; the
            // special group takes its types from the negative template's list.
            List<AbstractGridResult> gridResultList = new List<AbstractGridResult>();
            GridResultSection currentSection = new GridResultSection();

            gridResultList = GetGridResultByModifier(EMatchModifierType.PenaltyPoint, modifierTemplate.boost);
            currentSection.AddPossibility(new GridResultGroup((float)modifierTemplate.modifier_Points, gridResultList));

            gridResultList = GetGridResultByModifier(EMatchModifierType.PenaltyTime, modifierTemplate.boost);
            currentSection.AddPossibility(new GridResultGroup((float)modifierTemplate.modifier_Time, gridResultList));

            gridResultList = GetGridResultBySpecialModifier(modifierTemplate.specialModifier, modifierTemplate.boost);
            currentSection.AddPossibility(new GridResultGroup((float)modifierTemplate.modifier_Special, gridResultList));

            _gridResultSectionList.Add(currentSection);
        }

        private List<AbstractGridResult> GetGridResultByModifier(EMatchModifierType modType, List<ModifierBoostTemplate> boosts)
        {
            // Each boost produces one item: its weight as the first argument and its level as the
            // modifier value. An empty boost list yields an empty group.
            List<AbstractGridResult> gridResultList = new List<AbstractGridResult>();

            for (int i = 0; i < boosts.Count; i++)
            {
                ModifierBoostTemplate boost = boosts[i];
                NumericMatchModifier boostModifier = new NumericMatchModifier(modType, boost.level);
                gridResultList.Add(new GridResultItem((float)boost.weight, boostModifier));
            }

            return gridResultList;
        }


        private List<AbstractGridResult> GetGridResultBySpecialModifier(List<ModifierSpecialTemplate> specialModifierList, List<ModifierBoostTemplate> boosts)
        {
            List<AbstractGridResult> specialGridResultList = new List<AbstractGridResult>();

            // Every special entry gets its own subgroup, weighted by the entry's weight and
            // holding one item per shared boost. For example, 3 specials and 2 boosts give 3
            // subgroups of 2 items each.
            foreach(ModifierSpecialTemplate specialModifier in specialModifierList)
            {                
                List<AbstractGridResult> gridResultList = new List<AbstractGridResult>();
                EMatchModifierType specialMod = FindModifierForSpecial(specialModifier.modifier);

                for (int i = 0; i < boosts.Count; i++)
                {
                    ModifierBoostTemplate boost = boosts[i];
                    NumericMatchModifier boostModifier = new NumericMatchModifier(specialMod, boost.level);
                    gridResultList.Add(new GridResultItem((float)boost.weight, boostModifier));
                }

                specialGridResultList.Add(new GridResultGroup((float)specialModifier.weight, gridResultList));              
            }

            return specialGridResultList;
        }

        private EMatchModifierType FindModifierForSpecial(string specialTile)
        {
            // A null or empty name maps to BonusNone, even when the entry comes from the negative
            // template.
            if (String.IsNullOrEmpty(specialTile))
            {
                return EMatchModifierType.BonusNone;
            }

            // Case-insensitive lookup by enum name; a name that is not an EMatchModifierType
            // member makes Enum.Parse throw ArgumentException.
            EMatchModifierType specialMod = (EMatchModifierType)Enum.Parse(typeof(EMatchModifierType), specialTile, true);
            return specialMod;
        }

        // *************************************************************
        // ROUTINES

		private bool CheckIfUserHasFreeRespin()
		{			
			// Day of year is compared first, then year. Last respin on day 365, now day 1 of the
			// next year: 1 > 365 fails, but the year test passes, so the result is true. On the
			// same day and year both tests fail, giving false.
			DateTime currentDate = MonoSingleton<TimeModule>.Instance.ServerTime;
			DateTime lastRespinDate = MonoSingleton<ProfileModule>.Instance.LastDailyFreeRespinDate;

			if (currentDate.DayOfYear > lastRespinDate.DayOfYear) {
				return true;
			} else if (currentDate.Year > lastRespinDate.Year) {
				return true;
			} else {
				return false;
			}
		}

		private void GenerateNewGridResults()
		{
			// The three sections are drawn in a fixed order (challenge, positive, negative), so a
			// given random seed always consumes its values in the same sequence.
			_gridResultItemList.Clear();

			GridResultItem challenge = _gridResultSectionList [0].GetRandom ();
			GridResultItem positive = _gridResultSectionList [1].GetRandom ();
			GridResultItem negative = _gridResultSectionList [2].GetRandom ();

			_gridResultItemList.Add (challenge);
			_gridResultItemList.Add (positive);
			// The negative reel is filtered against the positive result before it is stored.
			_gridResultItemList.Add (FilterPenaltyModifier(positive, negative));
		}			
            
		private GridResultItem FilterPenaltyModifier(GridResultItem bonus, GridResultItem penalty)
		{
			// Both modifier types carry a MatchModifierTypeAttribute; when bonus and penalty share
			// its GameModType, the penalty is replaced by the neutral one with value 1f.
			MatchModifierTypeAttribute.EGameModifierType bonusAttr = (bonus.MatchModifier.MatchModifierType).GetAttribute<MatchModifierTypeAttribute>().GameModType;
			MatchModifierTypeAttribute.EGameModifierType penaltyAttr = (penalty.MatchModifier.MatchModifierType).GetAttribute<MatchModifierTypeAttribute>().GameModType;

			if (bonusAttr == penaltyAttr)
            {
				return new GridResultItem (1f, _emptyPenalty);
			}

			// The negative section is built only from NumericMatchModifier items, so this cast
			// holds for any result drawn from it.
			NumericMatchModifier numModifier = (NumericMatchModifier)penalty.MatchModifier;
			// A point or time penalty with value 100 becomes the neutral penalty. Example:
			// PenaltyTime at 100 is replaced, PenaltyTime at 50 is kept, and PenaltyBomb at 100 is
			// kept.
			if (numModifier.Value == 100)
			{
				if (numModifier.MatchModifierType == EMatchModifierType.PenaltyTime || numModifier.MatchModifierType == EMatchModifierType.PenaltyPoint)
				{
					return new GridResultItem (1f, _emptyPenalty);
				}
			}

			return penalty;
		}

		private string GetReelHeader(EMatchModifierType aModifierType)
		{
			// Bonus and penalty types of the same kind share one title (points, time, joker, and
			// so on); an unlisted type returns an empty string.
			switch (aModifierType) 
			{
			case EMatchModifierType.GameplayNone:
                return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_CLEAN);
			case EMatchModifierType.GameplayBlockerPenalty:
                return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_PENALTIES);
			case EMatchModifierType.GameplayPatternBlocker:
                return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_BLOCKEDPATTERNS);
			case EMatchModifierType.GameplayReelRespin:
                return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_RESPIN);
			case EMatchModifierType.GameplayVoidCell:
                return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_VOID);

			case EMatchModifierType.BonusNone:
				return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_NOTHING);
			case EMatchModifierType.BonusPoint:
                return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_POINTS);
			case EMatchModifierType.BonusTime:
				return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_TIME);
			case EMatchModifierType.BonusJoker:
				return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_JOKER);
			case EMatchModifierType.BonusSuperJoker:
                return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_SUPERJOKER);
			case EMatchModifierType.BonusBomb:
				return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_BOMBS);
			case EMatchModifierType.BonusTimeAdd:
                return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_TIMEADD);
			case EMatchModifierType.BonusTimePause:
                return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_TIMEPAUSE);

			case EMatchModifierType.PenaltyNone:
                return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_NOTHING);
			case EMatchModifierType.PenaltyPoint:
                return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_POINTS);
			case EMatchModifierType.PenaltyTime:
                return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_TIME);
			case EMatchModifierType.PenaltyJoker:
                return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_JOKER);
			case EMatchModifierType.PenaltySuperJoker:
                return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_SUPERJOKER);
			case EMatchModifierType.PenaltyBomb:
                return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_BOMBS);
			case EMatchModifierType.PenaltyReelBlocker:
                return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_REELLOCK);
			case EMatchModifierType.PenaltyTimeSubtract:
				return EFtueStringId.GetString(EFtueStringId.FTUE_TITLE_TIMESUBTRACT);
			}

			return string.Empty;
		}

		private string GetReelDescription(EMatchModifierType aModifierType)
		{
			// Each modifier type maps to its own description string; an unlisted type returns an
			// empty string.
			switch (aModifierType)
			{
			case EMatchModifierType.GameplayNone:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_CHALLENGECLEAN);
			case EMatchModifierType.GameplayBlockerPenalty:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_CHALLENGEPENALTIES);
			case EMatchModifierType.GameplayPatternBlocker:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_CHALLENGEBLOCKEDPATT);
			case EMatchModifierType.GameplayReelRespin:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_CHALLENGERESPIN);
			case EMatchModifierType.GameplayVoidCell:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_CHALLENGEVOID);

			case EMatchModifierType.BonusNone:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_POSNOBONUS);
			case EMatchModifierType.BonusPoint:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_POSPOINTS);
			case EMatchModifierType.BonusTime:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_POSTIME);
			case EMatchModifierType.BonusJoker:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_POSJOKER);
			case EMatchModifierType.BonusSuperJoker:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_POSSUPJOKER);
			case EMatchModifierType.BonusBomb:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_POSBOMB);
			case EMatchModifierType.BonusTimeAdd:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_POSTIMEADD);
			case EMatchModifierType.BonusTimePause:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_POSTIMESTOP);

			case EMatchModifierType.PenaltyNone:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_NEGNOMALUS);
			case EMatchModifierType.PenaltyPoint:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_NEGPOINTS);
			case EMatchModifierType.PenaltyTime:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_NEGTIME);
			case EMatchModifierType.PenaltyJoker:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_NEGJOKER);
			case EMatchModifierType.PenaltySuperJoker:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_NEGSUPERJOKER);
			case EMatchModifierType.PenaltyBomb:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_NEGBOMBS);
			case EMatchModifierType.PenaltyReelBlocker:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_NEGREELLOCK);
			case EMatchModifierType.PenaltyTimeSubtract:
                return EFtueStringId.GetString(EFtueStringId.FTUE_STEP_NEGTIMEADD);
			}

			return string.Empty;
		}

		private void UpdateUnstartedRandomChallenge()
		{
			AbstractChallenge challenge = ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge;

			// Only random challenges keep unstarted data; any other type leaves the save
			// untouched.
			if (challenge.ChallengeType != EChallengeType.Random)
            {
				return;
			}

			LocalChallengeData save = MonoSingleton<LocalSaveManager>.Instance.ChallengeData;

			UnstartedChallenge unstarted = save.UnstartedRandomChallenge;
			// Writes the current opponent id and the challenge's seed into the local save and
			// persists it at once; this needs a non-null opponent.
			unstarted.OpponentId = _challengeOpponent.UniqueUserId;
			unstarted.Seed = challenge.RandomSeed;

			save.Save();
		}
    }

/*
 * Groups the string keys for the game's localized text into one class per localization section,
 * each holding its keys as static readonly strings plus two static helpers. A caller picks a key
 * from a class and passes it to that same class's GetString. GetString wraps the key with
 * GetLocalizationId into a LocalizationId carrying the class's fixed ELocalizationSection value,
 * then hands that id to LocalizerManager.Instance through the ILocalizerManager interface and
 * returns the text it gives back. No state is kept here. The only shared dependency is the manager
 * singleton, which must be reachable when GetString runs, while GetLocalizationId only builds the
 * id and can run at any time.
 */
using System;using System.Collections.Generic;using allalor.localization.driver;using allalor.localization.driver.messaging;

/// <summary>
/// Keys for the GENERAL section: shared buttons and the logout dialog's title and description. The
/// class has only static members and is used through them.
/// </summary>
public class EGeneralStringId
{
	/// <summary>
	/// Each value is the exact key text sent to the localizer, and the field name is only a handle
	/// in code. Because these fields are static readonly rather than const, they are read at run
	/// time and cannot appear in switch case labels or attribute arguments.
	/// </summary>
	public static readonly string GENERAL_ACCEPT = "general_accept";
	public static readonly string GENERAL_CANCEL = "general_cancel";
	public static readonly string GENERAL_CLOSE = "general_close";
	public static readonly string GENERAL_CONTINUE = "general_continue";
	public static readonly string GENERAL_LOGOUT_DESC = "general_logout_desc";
	public static readonly string GENERAL_LOGOUT_TITLE = "general_logout_title";
	/// <summary>
	/// GENERAL_OK and GENERAL_OKAY hold different keys, so they are looked up as two separate
	/// entries even though their names are close.
	/// </summary>
	public static readonly string GENERAL_OK = "general_ok";
	public static readonly string GENERAL_OKAY = "general_okay";
	public static readonly string GENERAL_TAPTOCLOSE = "general_taptoclose";

	/// <summary>
	/// Pairs any string with the GENERAL section and does not check that it is one of the keys
	/// above, so a null or unknown key is passed on unchanged in stringGuid. Example:
	/// GetLocalizationId(GENERAL_OK) gives sectionName = ELocalizationSection.GENERAL and
	/// stringGuid = "general_ok".
	/// </summary>
	public static LocalizationId GetLocalizationId(string aStringId)
    {
        return new LocalizationId { sectionName=ELocalizationSection.GENERAL, stringGuid=aStringId };
    }

    /// <summary>
    /// Builds the id through GetLocalizationId and asks the manager singleton for the text through
    /// the ILocalizerManager interface, returning whatever that call returns. Tracing
    /// GetString(GENERAL_CANCEL): the id becomes (GENERAL, "general_cancel"), and that id is the
    /// manager's only input. The cast is checked at run time, so it would throw
    /// InvalidCastException if the singleton's type did not implement the interface.
    /// </summary>
    public static string GetString(string aStringId)
    {
        return ((ILocalizerManager)LocalizerManager.Instance).GetString(GetLocalizationId(aStringId));
    }
}

/// <summary>
/// Keys for the HOWTOPLAY section: the tutorial's reset, next and play buttons and its numbered
/// pages. Screen and title constants exist only for pages 1 to 8, and only page 1 has a subtitle
/// key.
/// </summary>
public class EHowtoplayStringId
{
	public static readonly string HOWTOPLAY_BUTTON_RESET = "howtoplay_button_reset";
	public static readonly string HOWTOPLAY_BUTTON_NEXT = "howtoplay_button_next";
	public static readonly string HOWTOPLAY_BUTTON_PLAY = "howtoplay_button_play";
	/// <summary>
	/// Screen keys follow the pattern howtoplay_screen_N. They are separate fields with no array or
	/// count, so code that steps through pages has to list them itself or build the same text
	/// pattern.
	/// </summary>
	public static readonly string HOWTOPLAY_SCREEN_1 = "howtoplay_screen_1";
	public static readonly string HOWTOPLAY_SCREEN_2 = "howtoplay_screen_2";
	public static readonly string HOWTOPLAY_SCREEN_3 = "howtoplay_screen_3";
	public static readonly string HOWTOPLAY_SCREEN_4 = "howtoplay_screen_4";
	public static readonly string HOWTOPLAY_SCREEN_5 = "howtoplay_screen_5";
	public static readonly string HOWTOPLAY_SCREEN_6 = "howtoplay_screen_6";
	public static readonly string HOWTOPLAY_SCREEN_7 = "howtoplay_screen_7";
	public static readonly string HOWTOPLAY_SCREEN_8 = "howtoplay_screen_8";
	public static readonly string HOWTOPLAY_TITLE_1 = "howtoplay_title_1";
	public static readonly string HOWTOPLAY_SUBTITLE_1 = "howtoplay_subtitle_1";
	public static readonly string HOWTOPLAY_TITLE_2 = "howtoplay_title_2";
	public static readonly string HOWTOPLAY_TITLE_3 = "howtoplay_title_3";
	public static readonly string HOWTOPLAY_TITLE_4 = "howtoplay_title_4";
	public static readonly string HOWTOPLAY_TITLE_5 = "howtoplay_title_5";
	public static readonly string HOWTOPLAY_TITLE_6 = "howtoplay_title_6";
	public static readonly string HOWTOPLAY_TITLE_7 = "howtoplay_title_7";
	public static readonly string HOWTOPLAY_TITLE_8 = "howtoplay_title_8";
	/// <summary>
	/// This is the overall tutorial title, kept apart from the numbered per-page titles.
	/// </summary>
	public static readonly string HOWTOPLAY_TITLE_HOWTOPLAY = "howtoplay_title_howtoplay";

	/// <summary>
	/// Same shape as in the other classes but fixed to HOWTOPLAY. A key from another class passed
	/// here would still be requested under HOWTOPLAY, so the key and the class have to match.
	/// </summary>
	public static LocalizationId GetLocalizationId(string aStringId)
    {
        return new LocalizationId { sectionName=ELocalizationSection.HOWTOPLAY, stringGuid=aStringId };
    }

    /// <summary>
    /// Each call goes back to the manager for the text, so no earlier result is held or reused
    /// here.
    /// </summary>
    public static string GetString(string aStringId)
    {
        return ((ILocalizerManager)LocalizerManager.Instance).GetString(GetLocalizationId(aStringId));
    }
}

/// <summary>
/// Keys for the LEADERBOARD section: scope buttons and titles (world, country, region, friends),
/// rank position labels, fallbacks for an unknown country or region, the update timer and the
/// empty-list label.
/// </summary>
public class ELeaderboardStringId
{
	public static readonly string LEADERBAORD_TITLE_LEADERBOARD = "leaderbaord_title_leaderboard";
	public static readonly string LEADERBOARD_BTN_COUNTRY = "leaderboard_btn_country";
	public static readonly string LEADERBOARD_BTN_FRIENDS = "leaderboard_btn_friends";
	public static readonly string LEADERBOARD_BTN_REGION = "leaderboard_btn_region";
	public static readonly string LEADERBOARD_BTN_WORLD = "leaderboard_btn_world";
	public static readonly string LEADERBOARD_FIELD_LEADERBOARD = "leaderboard_field_leaderboard";
	public static readonly string LEADERBOARD_FIELD_PLAYERS = "leaderboard_field_players";
	/// <summary>
	/// Position labels cover 1st, 2nd and 3rd, with one shared key for 4th place and beyond plus a
	/// separate position21f key. Which key a given rank maps to is decided by callers, not here.
	/// </summary>
	public static readonly string LEADERBOARD_FIELD_POSITION1ST = "leaderboard_field_position1st";
	public static readonly string LEADERBOARD_FIELD_POSITION21F = "leaderboard_field_position21f";
	public static readonly string LEADERBOARD_FIELD_POSITION2ND = "leaderboard_field_position2nd";
	public static readonly string LEADERBOARD_FIELD_POSITION3RD = "leaderboard_field_position3rd";
	public static readonly string LEADERBOARD_FIELD_POSITION4NDANDUP = "leaderboard_field_position4ndandUp";
	/// <summary>
	/// These fallback keys exist for entries whose country or region is unknown; choosing them over
	/// a real name is left to the caller.
	/// </summary>
	public static readonly string LEADERBOARD_FIELD_UNKNOWNCOUNTRY = "leaderboard_field_unknowncountry";
	public static readonly string LEADERBOARD_FIELD_UNKNOWNREGION = "leaderboard_field_unknownregion";
	public static readonly string LEADERBOARD_FIELD_UPDATES = "leaderboard_field_updates";
	public static readonly string LEADERBOARD_FIELD_YOURHIGHSCOR = "leaderboard_field_yourhighscor";
	public static readonly string LEADERBOARD_LABEL_NODATA = "leaderboard_label_nodata";
	public static readonly string LEADERBOARD_TIME_COUNTER_LEFT = "leaderboard_time_counter_left";
	public static readonly string LEADERBOARD_TITLE_COUNTRY = "leaderboard_title_country";
	public static readonly string LEADERBOARD_TITLE_FRIENDS = "leaderboard_title_friends";
	public static readonly string LEADERBOARD_TITLE_REGION = "leaderboard_title_region";
	public static readonly string LEADERBOARD_TITLE_WORLD = "leaderboard_title_world";
	public static readonly string LEADERBOARD_FIRST_PLACE = "leaderboard_first_place";

	/// <summary>
	/// Example: GetLocalizationId(LEADERBOARD_BTN_WORLD) gives (ELocalizationSection.LEADERBOARD,
	/// "leaderboard_btn_world").
	/// </summary>
	public static LocalizationId GetLocalizationId(string aStringId)
    {
        return new LocalizationId { sectionName=ELocalizationSection.LEADERBOARD, stringGuid=aStringId };
    }

    /// <summary>
    /// Resolves one leaderboard string per call through the manager singleton. The helper passes no
    /// rank or score values, only the key.
    /// </summary>
    public static string GetString(string aStringId)
    {
        return ((ILocalizerManager)LocalizerManager.Instance).GetString(GetLocalizationId(aStringId));
    }
}

/// <summary>
/// Keys for the LOADINGPHRASES section, numbered 1 to 16. They are declared in text order (1, then
/// 10 to 16, then 2 to 9), which has no effect on lookup. There is no list or count of them here,
/// so code choosing a phrase by number has to supply the range itself.
/// </summary>
public class ELoadingphrasesStringId
{
	public static readonly string LOADINGPHRASE_PHRASE_1 = "loadingphrase_phrase_1";
	public static readonly string LOADINGPHRASE_PHRASE_10 = "loadingphrase_phrase_10";
	public static readonly string LOADINGPHRASE_PHRASE_11 = "loadingphrase_phrase_11";
	public static readonly string LOADINGPHRASE_PHRASE_12 = "loadingphrase_phrase_12";
	public static readonly string LOADINGPHRASE_PHRASE_13 = "loadingphrase_phrase_13";
	public static readonly string LOADINGPHRASE_PHRASE_14 = "loadingphrase_phrase_14";
	public static readonly string LOADINGPHRASE_PHRASE_15 = "loadingphrase_phrase_15";
	public static readonly string LOADINGPHRASE_PHRASE_16 = "loadingphrase_phrase_16";
	public static readonly string LOADINGPHRASE_PHRASE_2 = "loadingphrase_phrase_2";
	public static readonly string LOADINGPHRASE_PHRASE_3 = "loadingphrase_phrase_3";
	public static readonly string LOADINGPHRASE_PHRASE_4 = "loadingphrase_phrase_4";
	public static readonly string LOADINGPHRASE_PHRASE_5 = "loadingphrase_phrase_5";
	public static readonly string LOADINGPHRASE_PHRASE_6 = "loadingphrase_phrase_6";
	public static readonly string LOADINGPHRASE_PHRASE_7 = "loadingphrase_phrase_7";
	public static readonly string LOADINGPHRASE_PHRASE_8 = "loadingphrase_phrase_8";
	public static readonly string LOADINGPHRASE_PHRASE_9 = "loadingphrase_phrase_9";

	/// <summary>
	/// Example: GetLocalizationId(LOADINGPHRASE_PHRASE_10) gives
	/// (ELocalizationSection.LOADINGPHRASES, "loadingphrase_phrase_10").
	/// </summary>
	public static LocalizationId GetLocalizationId(string aStringId)
    {
        return new LocalizationId { sectionName=ELocalizationSection.LOADINGPHRASES, stringGuid=aStringId };
    }

    /// <summary>
    /// Fetches a single phrase. Picking which phrase to show is left to the caller.
    /// </summary>
    public static string GetString(string aStringId)
    {
        return ((ILocalizerManager)LocalizerManager.Instance).GetString(GetLocalizationId(aStringId));
    }
}

/// <summary>
/// Keys for the LOBBY section: the friend and random match buttons, the game-type and first-play
/// labels, and the match selection title.
/// </summary>
public class ELobbyStringId
{
	public static readonly string LOBBY_BUTTON_FRIEND = "lobby_button_friend";
	public static readonly string LOBBY_BUTTON_RANDOM = "lobby_button_random";
	public static readonly string LOBBY_LABEL_TYPEOFGAME = "lobby_label_typeofgame";
	public static readonly string LOBBY_LABEL_FIRSTPLAY = "lobby_label_firstplay";
	public static readonly string LOBBY_TITLE_MATCHSELECTION = "lobby_title_matchselection";
	/// <summary>
	/// This value and the next one begin with other prefixes, yet GetLocalizationId below pairs
	/// them with the LOBBY section. The section comes from the class whose helper is called, not
	/// from the key text.
	/// </summary>
	public static readonly string LOBBY_FACEBOOK_LOGIN_PROMPT = "titlescreen_button_facebook";
	public static readonly string LOBBY_FRIEND_INVITE_PROMPT = "campaign_label_success";

	/// <summary>
	/// Example: GetLocalizationId(LOBBY_FRIEND_INVITE_PROMPT) gives (ELocalizationSection.LOBBY,
	/// "campaign_label_success").
	/// </summary>
	public static LocalizationId GetLocalizationId(string aStringId)
    {
        return new LocalizationId { sectionName=ELocalizationSection.LOBBY, stringGuid=aStringId };
    }

    /// <summary>
    /// Looks every key up under LOBBY, including the two whose text starts with another prefix.
    /// </summary>
    public static string GetString(string aStringId)
    {
        return ((ILocalizerManager)LocalizerManager.Instance).GetString(GetLocalizationId(aStringId));
    }
}

/// <summary>
/// Keys for the MAINMENU section: match list labels and counters, daily reward and claim buttons,
/// weekly and all-time score titles, leaderboard scope names and the world prize panel.
/// </summary>
public class EMainmenuStringId
{
	public static readonly string MAINMENU_BTN_NEWGAME = "mainmenu_btn_newgame";
	public static readonly string MAINMENU_BUTTON_GO = "mainmenu_button_go";
	/// <summary>
	/// Expiry and time-left counter keys are plain strings. GetString takes no arguments to insert,
	/// so any day or hour figure has to be added by the caller.
	/// </summary>
	public static readonly string MAINMENU_COUNTER_EXPIREDDAYS = "mainmenu_counter_expireddays";
	public static readonly string MAINMENU_COUNTER_LESSTHANAGO = "mainmenu_counter_lessthanago";
	public static readonly string MAINMENU_FILLER_MATCHESRECEIVED = "mainmenu_filler_matchesreceived";
	public static readonly string MAINMENU_FILLER_MATCHESSENT = "mainmenu_filler_matchessent";
	public static readonly string MAINMENU_FILLER_MATCHRESULTS = "mainmenu_filler_matchresults";
	public static readonly string MAINMENU_LABEL_COUNTER_LESSTHAN1 = "mainmenu_label_counter_lessthan1";
	public static readonly string MAINMENU_LABEL_MATCHRESULT = "mainmenu_label_matchresult";
	public static readonly string MAINMENU_LABEL_MATCHSENT = "mainmenu_label_matchsent";
	public static readonly string MAINMENU_LABEL_YOURTURN = "mainmenu_label_yourturn";
	public static readonly string MAINMENU_LABEL_DAILYREWARD = "mainmenu_label_dailyreward";
	public static readonly string MAINMENU_LABEL_DAILYREWARD_UNKNOWN = "mainmenu_label_dailyreward_unknown";
	public static readonly string MAINMENU_LABEL_CLAIM_BUTTON = "mainmenu_label_claim_button";
	public static readonly string MAINMENU_LABEL_CLAIMED_BUTTON = "mainmenu_label_claimed_button";
	public static readonly string MAINMENU_MATCH_COUNTER_EXPIRED = "mainmenu_match_counter_expired";
	public static readonly string MAINMENU_MATCH_COUNTER_TIMELEFT = "mainmenu_match_counter_timeleft";
	public static readonly string MAINMENU_MATCH_RESULT_LOSS = "mainmenu_match_result_loss";
	public static readonly string MAINMENU_MATCH_RESULT_WIN = "mainmenu_match_result_win";
	public static readonly string MAINMENU_TITLE_MAIN = "mainmenu_title_main";
	public static readonly string MAINMENU_ERROR_CLAIM_REWARD_TITLE = "mainmenu_error_claim_reward_title";
	public static readonly string MAINMENU_ERROR_CLAIM_REWARD_LABEL = "mainmenu_error_claim_reward_label";
	public static readonly string MAINMENU_THIS_WEEK_TITLE = "mainmenu_this_week_title";
	public static readonly string MAINMENU_LAST_WEEK_TITLE = "mainmenu_last_week_title";
	/// <summary>
	/// Several fields here hold values worded differently from their names. For example,
	/// MAINMENU_HIGHSCORE_TITLE sends "mainmenu_all_time_highscore" and MAINMENU_WORLD_DAYS_LEFT
	/// sends "mainmenu_day_left". To find these entries in the localization data, search by the
	/// value rather than the field name.
	/// </summary>
	public static readonly string MAINMENU_HIGHSCORE_TITLE = "mainmenu_all_time_highscore";
	public static readonly string MAINMENU_THIS_WEEK_HIGHSCORE_TITLE = "mainmenu_this_week_highscore";
	public static readonly string MAINMENU_LAST_WEEK_HIGHSCORE_TITLE = "mainmenu_last_week_highscore";
	public static readonly string MAINMENU_FRIENDS = "mainmenu_friends";
	public static readonly string MAINMENU_WORLD = "mainmenu_world";
	public static readonly string MAINMENU_COUNTRY = "mainmenu_country";
	public static readonly string MAINMENU_REGION = "mainmenu_region";
	public static readonly string MAINMENU_WORLD_PRIZE_TITLE = "mainmenu_world_prize_title";
	public static readonly string MAINMENU_WORLD_DAYS_LEFT = "mainmenu_day_left";
	public static readonly string MAINMENU_WORLD_1ST_PLACE = "mainmenu_1st_place";

	/// <summary>
	/// Example: GetLocalizationId(MAINMENU_LABEL_YOURTURN) gives (ELocalizationSection.MAINMENU,
	/// "mainmenu_label_yourturn").
	/// </summary>
	public static LocalizationId GetLocalizationId(string aStringId)
    {
        return new LocalizationId { sectionName=ELocalizationSection.MAINMENU, stringGuid=aStringId };
    }

    /// <summary>
    /// Returns the manager's text for a MAINMENU key, whatever that call yields for the id.
    /// </summary>
    public static string GetString(string aStringId)
    {
        return ((ILocalizerManager)LocalizerManager.Instance).GetString(GetLocalizationId(aStringId));
    }
}

/// <summary>
/// Keys for the MATCHSETTINGS section: spin, respin, free daily respin and play buttons, the free
/// callout, the versus label, reel result texts, the title and the not-enough-funds error pair.
/// </summary>
public class EMatchsettingsStringId
{
	public static readonly string MATCHSETTINGS_BUTTON_DAILYFREERESPIN = "matchsettings_button_dailyfreerespin";
	public static readonly string MATCHSETTINGS_BUTTON_PLAY = "matchsettings_button_play";
	public static readonly string MATCHSETTINGS_BUTTON_RESPIN = "matchsettings_button_respin";
	public static readonly string MATCHSETTINGS_BUTTON_SPIN = "matchsettings_button_spin";
	/// <summary>
	/// The field name includes LABEL, but the value is "matchsettings_callout_free", and the value
	/// is what gets looked up.
	/// </summary>
	public static readonly string MATCHSETTINGS_CALLOUT_LABEL_FREE = "matchsettings_callout_free";
	public static readonly string MATCHSETTINGS_LABEL_VS = "matchsettings_label_vs";
	/// <summary>
	/// Reel result keys are grouped by reel. Results 1 to 5 exist for reel one and under the
	/// twothree keys, while results 6 and 7 exist separately for reel two and reel three.
	/// </summary>
	public static readonly string MATCHSETTINGS_REEL_ONE_RESULT1 = "matchsettings_reel_one_result1";
	public static readonly string MATCHSETTINGS_REEL_ONE_RESULT2 = "matchsettings_reel_one_result2";
	public static readonly string MATCHSETTINGS_REEL_ONE_RESULT3 = "matchsettings_reel_one_result3";
	public static readonly string MATCHSETTINGS_REEL_ONE_RESULT4 = "matchsettings_reel_one_result4";
	public static readonly string MATCHSETTINGS_REEL_ONE_RESULT5 = "matchsettings_reel_one_result5";
	public static readonly string MATCHSETTINGS_REEL_THREE_RESULT6 = "matchsettings_reel_three_result6";
	public static readonly string MATCHSETTINGS_REEL_THREE_RESULT7 = "matchsettings_reel_three_result7";
	public static readonly string MATCHSETTINGS_REEL_TWO_RESULT6 = "matchsettings_reel_two_result6";
	public static readonly string MATCHSETTINGS_REEL_TWO_RESULT7 = "matchsettings_reel_two_result7";
	public static readonly string MATCHSETTINGS_REEL_TWOTHREE_RESULT1 = "matchsettings_reel_twothree_result1";
	public static readonly string MATCHSETTINGS_REEL_TWOTHREE_RESULT2 = "matchsettings_reel_twothree_result2";
	public static readonly string MATCHSETTINGS_REEL_TWOTHREE_RESULT3 = "matchsettings_reel_twothree_result3";
	public static readonly string MATCHSETTINGS_REEL_TWOTHREE_RESULT4 = "matchsettings_reel_twothree_result4";
	public static readonly string MATCHSETTINGS_REEL_TWOTHREE_RESULT5 = "matchsettings_reel_twothree_result5";
	public static readonly string MATCHSETTINGS_TITLE_MATCHSETTINGS = "matchsettings_title_matchsettings";
	/// <summary>
	/// Title and message are separate keys for the two parts of one error. Both must be fetched
	/// through this class so they are requested under MATCHSETTINGS.
	/// </summary>
	public static readonly string MATCHSETTINGS_ERROR_NOT_ENOUGH_FOUNDS_TITLE = "matchsettings_error_not_enough_founds_title";
	public static readonly string MATCHSETTINGS_ERROR_NOT_ENOUGH_FOUNDS_MESSAGE = "matchsettings_error_not_enough_founds_message";

	/// <summary>
	/// Example: GetLocalizationId(MATCHSETTINGS_LABEL_VS) gives
	/// (ELocalizationSection.MATCHSETTINGS, "matchsettings_label_vs").
	/// </summary>
	public static LocalizationId GetLocalizationId(string aStringId)
    {
        return new LocalizationId { sectionName=ELocalizationSection.MATCHSETTINGS, stringGuid=aStringId };
    }

    /// <summary>
    /// Resolves one match settings string per call through the manager singleton.
    /// </summary>
    public static string GetString(string aStringId)
    {
        return ((ILocalizerManager)LocalizerManager.Instance).GetString(GetLocalizationId(aStringId));
    }
}

/// <summary>
/// Keys for the OPTIONS section: about, credits, support and terms buttons, the two language
/// buttons, the music, sound effects and notification toggles, and the screen title.
/// </summary>
public class EOptionsStringId
{
	/// <summary>
	/// This value begins with "option_" rather than "options_" like the rest of the class, and it
	/// is sent exactly as written.
	/// </summary>
	public static readonly string OPTION_BUTTON_LANGUAGEFRENCH = "option_button_languagefrench";
	public static readonly string OPTIONS_BUTTON_ABOUT = "options_button_about";
	public static readonly string OPTIONS_BUTTON_CREDITS = "options_button_credits";
	public static readonly string OPTIONS_BUTTON_CUSTOMER_SUPPORT = "options_button_customer_support";
	public static readonly string OPTIONS_BUTTON_LANGUAGEENGLISH = "options_button_languageenglish";
	public static readonly string OPTIONS_BUTTON_TERMS_OF_USE = "options_button_terms_of_use";
	public static readonly string OPTIONS_MUSIC = "options_music";
	public static readonly string OPTIONS_NOTIFICATIONS = "options_notifications";
	public static readonly string OPTIONS_SFX = "options_sfx";
	public static readonly string OPTIONS_TITLE = "options_title";

	/// <summary>
	/// Example: GetLocalizationId(OPTIONS_MUSIC) gives (ELocalizationSection.OPTIONS,
	/// "options_music").
	/// </summary>
	public static LocalizationId GetLocalizationId(string aStringId)
    {
        return new LocalizationId { sectionName=ELocalizationSection.OPTIONS, stringGuid=aStringId };
    }

    /// <summary>
    /// Returns the manager's text for an OPTIONS key.
    /// </summary>
    public static string GetString(string aStringId)
    {
        return ((ILocalizerManager)LocalizerManager.Instance).GetString(GetLocalizationId(aStringId));
    }
}

/// <summary>
/// Keys for the PAUSE section: the pause title and its resume, options, how-to and quit buttons.
/// </summary>
public class EPauseStringId
{
	public static readonly string PAUSE_BTN_HOWTO = "pause_btn_howto";
	public static readonly string PAUSE_BTN_OPTIONS = "pause_btn_options";
	public static readonly string PAUSE_BTN_QUIT = "pause_btn_quit";
	public static readonly string PAUSE_BTN_RESUME = "pause_btn_resume";
	public static readonly string PAUSE_TITLE_PAUSE = "pause_title_pause";

	/// <summary>
	/// Example: GetLocalizationId(PAUSE_BTN_QUIT) gives (ELocalizationSection.PAUSE,
	/// "pause_btn_quit").
	/// </summary>
	public static LocalizationId GetLocalizationId(string aStringId)
    {
        return new LocalizationId { sectionName=ELocalizationSection.PAUSE, stringGuid=aStringId };
    }

    /// <summary>
    /// Returns the manager's text for a PAUSE key.
    /// </summary>
    public static string GetString(string aStringId)
    {
        return ((ILocalizerManager)LocalizerManager.Instance).GetString(GetLocalizationId(aStringId));
    }
}

/// <summary>
/// Keys for the POPUP section, the largest group here: shared dialog buttons, error and notice
/// labels with their titles, leaderboard prize tiers and the stats panel fields.
/// </summary>
public class EPopupStringId
{
	/// <summary>
	/// Some keys here look alike but are separate entries: POPUP_BTN_LATER and POPUP_BUTTON_LATER
	/// hold different keys, and POPUP_BTN_OK is distinct from GENERAL_OK, which also sits in a
	/// different section.
	/// </summary>
	public static readonly string POPUP_BTN_CANCEL = "popup_btn_cancel";
	public static readonly string POPUP_BTN_LATER = "popup_btn_later";
	public static readonly string POPUP_BTN_NO = "popup_btn_no";
	public static readonly string POPUP_BTN_OK = "popup_btn_ok";
	public static readonly string POPUP_BTN_RETRY = "popup_btn_retry";
	public static readonly string POPUP_BTN_UPDATE = "popup_btn_update";
	public static readonly string POPUP_BTN_YES = "popup_btn_yes";
	public static readonly string POPUP_BUTTON_LATER = "popup_button_later";
	/// <summary>
	/// Most labels have a matching POPUP_TITLE key further down, but not all do, so a dialog's
	/// title and body are fetched as two independent lookups.
	/// </summary>
	public static readonly string POPUP_LABEL_BROKENVERSION = "popup_label_brokenversion";
	public static readonly string POPUP_LABEL_CANCELCHALLENGE = "popup_label_cancelchallenge";
	public static readonly string POPUP_LABEL_CANTCONNECTFB = "popup_label_cantconnectfb";
	public static readonly string POPUP_LABEL_CHALLENGESENT = "popup_label_challengesent";
	public static readonly string POPUP_LABEL_DIDNTDOWNLOAD = "popup_label_didntdownload";
	public static readonly string POPUP_LABEL_DUPLICATE = "popup_label_duplicate";
	public static readonly string POPUP_LABEL_EXPIREDCHALLENGE = "popup_label_expiredchallenge";
	public static readonly string POPUP_LABEL_FACEBOOKUNRESPONSIVE = "popup_label_facebookunresponsive";
	public static readonly string POPUP_LABEL_FAILEDCONNECT = "popup_label_failedconnect";
	public static readonly string POPUP_LABEL_FORFEITTEXT = "popup_label_forfeittext";
	public static readonly string POPUP_LABEL_GAMEOVER = "popup_label_gameover";
	public static readonly string POPUP_LABEL_INTERRUPTMESSAGE1 = "popup_label_interruptmessage1";
	public static readonly string POPUP_LABEL_INTERRUPTMESSAGE7 = "popup_label_interruptmessage7";
	public static readonly string POPUP_LABEL_INVALIDFORMAT = "popup_label_invalidformat";
	public static readonly string POPUP_LABEL_MAINTENANCE = "popup_label_maintenance";
	public static readonly string POPUP_LABEL_NOCONNECTION = "popup_label_noconnection";
	public static readonly string POPUP_LABEL_NOTENOUGHPLACE = "popup_label_notenoughplace";
	public static readonly string POPUP_LABEL_QUITCONFIRM = "popup_label_quitconfirm";
	public static readonly string POPUP_LABEL_RESETTUTORIAL = "popup_label_resettutorial";
	public static readonly string POPUP_LABEL_SENDFAILED = "popup_label_sendfailed";
	public static readonly string POPUP_LABEL_SOMETHINGWENTWRONG = "popup_label_somethingwentwrong";
	public static readonly string POPUP_LABEL_STOREERROR = "popup_label_storeerror";
	public static readonly string POPUP_LABEL_UNFOLLOWUSER = "popup_label_unfollowuser";
	public static readonly string POPUP_LABEL_UPDATEAVAILABLE = "popup_label_updateavailable";
	public static readonly string POPUP_LABEL_UPDATEREQUIRED = "popup_label_updaterequired";
	public static readonly string POPUP_TITLE_CANCELCHALLENGE = "popup_title_cancelchallenge";
	public static readonly string POPUP_TITLE_CAMPAIGNREWARD = "popup_title_campaignreward";
	public static readonly string POPUP_TITLE_ERROR = "popup_title_error";
	public static readonly string POPUP_TITLE_EXPIREDCHALLENGE = "popup_title_expiredchallenge";
	public static readonly string POPUP_TITLE_FORFEIT = "popup_title_forfeit";
	public static readonly string POPUP_TITLE_GAMEOVER = "popup_title_gameover";
	public static readonly string POPUP_TITLE_QUIT = "popup_title_quit";
	public static readonly string POPUP_TITLE_RESETTUTORIAL = "popup_title_resettutorial";
	public static readonly string POPUP_TITLE_UPDATE = "popup_title_update";
	public static readonly string POPUP_TITLE_WARNING = "popup_title_warning";
	public static readonly string POPUP_TITLE_YEAH = "popup_title_yeah";
    public static readonly string POPUP_TITLE_WINNER_LEADERBOARD_REWARD = "popup_title_winner_leaderboard_reward";
    public static readonly string POPUP_BTN_CLAIM = "popup_btn_claim";

    /// <summary>
    /// There are four prize tier keys, named bronze, silver, gold and champion. Mapping a placing
    /// to a tier happens in callers.
    /// </summary>
    public static readonly string POPUP_PRIZE_BRONZE = "popup_prize_bronze";
    public static readonly string POPUP_PRIZE_SILVER = "popup_prize_silver";
    public static readonly string POPUP_PRIZE_GOLD = "popup_prize_gold";
    public static readonly string POPUP_PRIZE_CHAMPION = "popup_prize_champion";
    public static readonly string POPUP_YOU_HAVE_WIN_LABEL = "popup_you_have_win_label";

    /// <summary>
    /// These are stats panel labels. GetString returns only the text for the key and takes no
    /// values, so the figures beside each label come from elsewhere.
    /// </summary>
    public static readonly string POPUP_STATS_TITLE = "popup_stats_title";
    public static readonly string POPUP_GAMES_WON = "popup_games_won";
    public static readonly string POPUP_WIN_RATE = "popup_win_rate";
    public static readonly string POPUP_HIGHEST_SCORE = "popup_highest_score";
    public static readonly string POPUP_RANKING = "popup_ranking";
    public static readonly string POPUP_TOTAL_SLINGOS = "popup_total_slingos";
    public static readonly string POPUP_QUAD_SLINGOS = "popup_quad_slingos";
    public static readonly string POPUP_BLAST_TILES = "popup_blast_tiles";
    public static readonly string POPUP_BLAST_CHAINS = "popup_blast_chains";
    public static readonly string POPUP_FAVOURITE_POWERUP = "popup_favourite_powerup";
    public static readonly string POPUP_BEST_MATCH = "popup_best_match";
    public static readonly string POPUP_WORST_MATCH = "popup_worst_match";

    public static readonly string POPUP_YOUR_HIGHEST_SCORE = "popup_your_highest_score";
    public static readonly string POPUP_THIS_WEEKS_WINNER = "popup_this_weeks_winner";

	/// <summary>
	/// Example: GetLocalizationId(POPUP_TITLE_ERROR) gives (ELocalizationSection.POPUP,
	/// "popup_title_error").
	/// </summary>
	public static LocalizationId GetLocalizationId(string aStringId)
    {
        return new LocalizationId { sectionName=ELocalizationSection.POPUP, stringGuid=aStringId };
    }

    /// <summary>
    /// Returns the manager's text for a POPUP key. As with the other classes, the id's section is
    /// fixed to POPUP whatever key is passed.
    /// </summary>
    public static string GetString(string aStringId)
    {
        return ((ILocalizerManager)LocalizerManager.Instance).GetString(GetLocalizationId(aStringId));
    }
}

/// <summary>
/// Keys for the POWERUPS section: a title key and a label key for each of four power-ups (blast
/// tiles, insta slingo, point multiplier, slingo vision).
/// </summary>
public class EPowerupsStringId
{
	/// <summary>
	/// The label keys come first, then the title keys. The power-ups appear in the same order in
	/// both groups, but nothing here relies on that order.
	/// </summary>
	public static readonly string POWERUPS_LABEL_BLASTTILES = "powerups_label_blasttiles";
	public static readonly string POWERUPS_LABEL_INSTASLINGO = "powerups_label_instaslingo";
	public static readonly string POWERUPS_LABEL_POINTMULTIPLIER = "powerups_label_pointmultiplier";
	public static readonly string POWERUPS_LABEL_SLINGOVISION = "powerups_label_slingovision";
	public static readonly string POWERUPS_TITLE_BLASTTILES = "powerups_title_blasttiles";
	public static readonly string POWERUPS_TITLE_INSTASLINGO = "powerups_title_instaslingo";
	public static readonly string POWERUPS_TITLE_POINTMULTIPLIER = "powerups_title_pointmultiplier";
	public static readonly string POWERUPS_TITLE_SLINGOVISION = "powerups_title_slingovision";

	/// <summary>
	/// Example: GetLocalizationId(POWERUPS_TITLE_BLASTTILES) gives (ELocalizationSection.POWERUPS,
	/// "powerups_title_blasttiles").
	/// </summary>
	public static LocalizationId GetLocalizationId(string aStringId)
    {
        return new LocalizationId { sectionName=ELocalizationSection.POWERUPS, stringGuid=aStringId };
    }

    /// <summary>
    /// Returns the manager's text for a POWERUPS key.
    /// </summary>
    public static string GetString(string aStringId)
    {
        return ((ILocalizerManager)LocalizerManager.Instance).GetString(GetLocalizationId(aStringId));
    }
}

/// <summary>
/// Keys for the FRIENDSELECTION section: last-played labels, the last, level and name sort tabs,
/// the invite button, the select label, the search field and the title.
/// </summary>
public class EFriendselectionStringId
{
	/// <summary>
	/// The three last-played values contain "Label" with a capital L, unlike most values here, and
	/// they are sent exactly as written. Choosing between the days, hours and under-an-hour keys
	/// for a given time gap is up to callers.
	/// </summary>
	public static readonly string FRIENDSELECTION_LABEL_LASTPLAYEDDAYS = "friendselection_Label_lastplayeddays";
	public static readonly string FRIENDSELECTION_LABEL_LASTPLAYEDHOURS = "friendselection_Label_lastplayedhours";
	public static readonly string FRIENDSELECTION_LABEL_LASTPLAYEDUNDERHOUR = "friendselection_Label_lastplayedunderhour";
	public static readonly string FRIENDSELECTION_BUTTON_INVITEFRIENDS = "friendselection_button_invitefriends";
	public static readonly string FRIENDSELECTION_LABEL_SELECT = "friendselection_label_select";
	public static readonly string FRIENDSELECTION_TAB_LAST = "friendselection_tab_last";
	public static readonly string FRIENDSELECTION_TAB_LEVEL = "friendselection_tab_level";
	public static readonly string FRIENDSELECTION_TAB_NAME = "friendselection_tab_name";
	public static readonly string FRIENDSELECTION_TITLE_FRIENDSELECTION = "friendselection_title_friendselection";
	/// <summary>
	/// The field name and its value share the same prefix spelling, so renaming only one of them
	/// would break the connection to the stored key.
	/// </summary>
	public static readonly string FRINEDSELECTION_TEXTFIELD_SEARCH = "frinedselection_textfield_search";

	/// <summary>
	/// Example: GetLocalizationId(FRIENDSELECTION_TAB_NAME) gives
	/// (ELocalizationSection.FRIENDSELECTION, "friendselection_tab_name").
	/// </summary>
	public static LocalizationId GetLocalizationId(string aStringId)
    {
        return new LocalizationId { sectionName=ELocalizationSection.FRIENDSELECTION, stringGuid=aStringId };
    }

    /// <summary>
    /// Returns the manager's text for a FRIENDSELECTION key.
    /// </summary>
    public static string GetString(string aStringId)
    {
        return ((ILocalizerManager)LocalizerManager.Instance).GetString(GetLocalizationId(aStringId));
    }
}

/// <summary>
/// Keys for the INGAME section: the spin button and the effect keys, such as ready, set and go, the
/// slingo, double, triple and quad callouts, full, pattern complete, blast, insta slingo, time up
/// and game over.
/// </summary>
public class EIngameStringId
{
	public static readonly string INGAME_BTN_SPIN = "ingame_btn_spin";
	public static readonly string INGAME_FX_BLAST = "ingame_fx_blast";
	public static readonly string INGAME_FX_DOUBLE = "ingame_fx_double";
	public static readonly string INGAME_FX_FULL = "ingame_fx_full";
	public static readonly string INGAME_FX_GAMEOVER = "ingame_fx_gameover";
	public static readonly string INGAME_FX_GO = "ingame_fx_go";
	public static readonly string INGAME_FX_INSTASLINGO = "ingame_fx_instaslingo";
	public static readonly string INGAME_FX_PATTERNCOMPLETE = "ingame_fx_patterncomplete";
	public static readonly string INGAME_FX_QUAD = "ingame_fx_quad";
	public static readonly string INGAME_FX_READY = "ingame_fx_ready";
	public static readonly string INGAME_FX_SET = "ingame_fx_set";
	public static readonly string INGAME_FX_SLINGO = "ingame_fx_slingo";
	public static readonly string INGAME_FX_START = "ingame_fx_start";
	public static readonly string INGAME_FX_TIMEUP = "ingame_fx_timeup";
	public static readonly string INGAME_FX_TRIPLE = "ingame_fx_triple";

	/// <summary>
	/// Example: GetLocalizationId(INGAME_FX_READY) gives (ELocalizationSection.INGAME,
	/// "ingame_fx_ready").
	/// </summary>
	public static LocalizationId GetLocalizationId(string aStringId)
    {
        return new LocalizationId { sectionName=ELocalizationSection.INGAME, stringGuid=aStringId };
    }

    /// <summary>
    /// Each call makes a new LocalizationId and a new request to the manager. Code that shows the
    /// same effect repeatedly gets no reuse from this helper.
    /// </summary>
    public static string GetString(string aStringId)
    {
        return ((ILocalizerManager)LocalizerManager.Instance).GetString(GetLocalizationId(aStringId));
    }
}

/*
 * Lists the keys of the FTUE texts and resolves them the same way as the email sign-in keys.
 * GetString wraps the key in a LocalizationId whose section is always FTUE and asks the
 * LocalizerManager singleton for the text. Callers pass one of these fields to GetString or
 * GetLocalizationId, and the class keeps no state beyond the keys themselves.
 */
using allalor.localization.driver.messaging;

/// <summary>
/// Keys fall into three groups by prefix: FTUE_BTN for the button label, FTUE_STEP for step texts
/// and FTUE_TITLE for titles. Each value is its field's name in lower case, and that string is the
/// stringGuid sent in the lookup.
/// </summary>
public class EFtueStringId
{
  /// <summary>
  /// Changing a value changes the key that is looked up, and with it the text resolved for that
  /// field. Renaming a field without touching its value leaves the lookup as it was.
  /// </summary>
  public static readonly string FTUE_BTN_CONTINUE = "ftue_btn_continue";
  public static readonly string FTUE_STEP_CHALLENGEBLOCKEDPATT = "ftue_step_challengeblockedpatt";
  public static readonly string FTUE_STEP_CHALLENGECLEAN = "ftue_step_challengeclean";
  public static readonly string FTUE_STEP_CHALLENGEPENALTIES = "ftue_step_challengepenalties";
  public static readonly string FTUE_STEP_CHALLENGERESPIN = "ftue_step_challengerespin";
  public static readonly string FTUE_STEP_CHALLENGEVOID = "ftue_step_challengevoid";
  public static readonly string FTUE_STEP_FOLLOWPLAYER = "ftue_step_followplayer";
  public static readonly string FTUE_STEP_GAMEBOOSTMETER = "ftue_step_gameboostmeter";
  public static readonly string FTUE_STEP_GAMEDAUB = "ftue_step_gamedaub";
  public static readonly string FTUE_STEP_GAMELEVELUP = "ftue_step_gamelevelup";
  public static readonly string FTUE_STEP_GAMESLINGO = "ftue_step_gameslingo";
  public static readonly string FTUE_STEP_LEADERBOARDS = "ftue_step_leaderboards";
  public static readonly string FTUE_STEP_MATCHESFINISHED = "ftue_step_matchesfinished";
  public static readonly string FTUE_STEP_MATCHESRECEIVED = "ftue_step_matchesreceived";
  public static readonly string FTUE_STEP_MATCHSETTINGSMODIFIERS = "ftue_step_matchsettingsmodifiers";
  public static readonly string FTUE_STEP_MATCHSETTINGSRESPIN = "ftue_step_matchsettingsrespin";
  public static readonly string FTUE_STEP_MATCHSETTINGSSPIN = "ftue_step_matchsettingsspin";
  public static readonly string FTUE_STEP_MATYCHESSENT = "ftue_step_matychessent";
  public static readonly string FTUE_STEP_NEGBOMBS = "ftue_step_negbombs";
  public static readonly string FTUE_STEP_NEGJOKER = "ftue_step_negjoker";
  public static readonly string FTUE_STEP_NEGNOMALUS = "ftue_step_negnomalus";
  public static readonly string FTUE_STEP_NEGPOINTS = "ftue_step_negpoints";
  public static readonly string FTUE_STEP_NEGREELLOCK = "ftue_step_negreellock";
  public static readonly string FTUE_STEP_NEGSUPERJOKER = "ftue_step_negsuperjoker";
  public static readonly string FTUE_STEP_NEGTIME = "ftue_step_negtime";
  public static readonly string FTUE_STEP_NEGTIMEADD = "ftue_step_negtimeadd";
  public static readonly string FTUE_STEP_NEWGAME = "ftue_step_newgame";
  public static readonly string FTUE_STEP_POSBOMB = "ftue_step_posbomb";
  public static readonly string FTUE_STEP_POSJOKER = "ftue_step_posjoker";
  public static readonly string FTUE_STEP_POSNOBONUS = "ftue_step_posnobonus";
  public static readonly string FTUE_STEP_POSPOINTS = "ftue_step_pospoints";
  public static readonly string FTUE_STEP_POSSUPJOKER = "ftue_step_possupjoker";
  public static readonly string FTUE_STEP_POSTIME = "ftue_step_postime";
  public static readonly string FTUE_STEP_POSTIMEADD = "ftue_step_postimeadd";
  public static readonly string FTUE_STEP_POSTIMESTOP = "ftue_step_postimestop";
  public static readonly string FTUE_STEP_PROFILE = "ftue_step_profile";
  public static readonly string FTUE_STEP_REELJOKER = "ftue_step_reeljoker";
  public static readonly string FTUE_STEP_REELREELLOCK = "ftue_step_reelreellock";
  public static readonly string FTUE_STEP_REELSUPJOKER = "ftue_step_reelsupjoker";
  public static readonly string FTUE_STEP_REELTIMEADD = "ftue_step_reeltimeadd";
  public static readonly string FTUE_STEP_REELTIMEPAUSE = "ftue_step_reeltimepause";
  public static readonly string FTUE_STEP_REELTIMESUB = "ftue_step_reeltimesub";
  public static readonly string FTUE_STEP_REMATCH = "ftue_step_rematch";
  public static readonly string FTUE_STEP_SENDCHALLENGE = "ftue_step_sendchallenge";
  /// <summary>
  /// The title keys follow the step keys. Nothing in this class links a step to its title, so
  /// pairing them is left to the callers.
  /// </summary>
  public static readonly string FTUE_TITLE_BLOCKEDPATTERNS = "ftue_title_blockedpatterns";
  public static readonly string FTUE_TITLE_BOMBS = "ftue_title_bombs";
  public static readonly string FTUE_TITLE_CLEAN = "ftue_title_clean";
  public static readonly string FTUE_TITLE_JOKER = "ftue_title_joker";
  public static readonly string FTUE_TITLE_NOTHING = "ftue_title_nothing";
  public static readonly string FTUE_TITLE_PENALTIES = "ftue_title_penalties";
  public static readonly string FTUE_TITLE_POINTS = "ftue_title_points";
  public static readonly string FTUE_TITLE_REELLOCK = "ftue_title_reellock";
  public static readonly string FTUE_TITLE_RESPIN = "ftue_title_respin";
  public static readonly string FTUE_TITLE_SUPERJOKER = "ftue_title_superjoker";
  public static readonly string FTUE_TITLE_TIME = "ftue_title_time";
  public static readonly string FTUE_TITLE_TIMEADD = "ftue_title_timeadd";
  public static readonly string FTUE_TITLE_TIMEPAUSE = "ftue_title_timepause";
  public static readonly string FTUE_TITLE_TIMESUBTRACT = "ftue_title_timesubtract";
  public static readonly string FTUE_TITLE_VOID = "ftue_title_void";

  /// <summary>
  /// Returns a fresh LocalizationId on each call, built with an object initializer. The section
  /// does not depend on the key, so an EMAILSIGNIN key passed here is looked up under FTUE.
  /// </summary>
  public static LocalizationId GetLocalizationId(string aStringId)
  {
    return new LocalizationId()
    {
      sectionName = ELocalizationSection.FTUE,
      stringGuid = aStringId
    };
  }

  /// <summary>
  /// Combines the two steps. For example, GetString(FTUE_BTN_CONTINUE) builds the id with section
  /// FTUE and stringGuid "ftue_btn_continue", then returns whatever LocalizerManager gives for it.
  /// </summary>
  public static string GetString(string aStringId)
  {
    // Nothing is cached here: each call reads LocalizerManager.Instance and asks it again, so
    // repeated calls repeat the whole lookup.
    return LocalizerManager.Instance.GetString(GetLocalizationId(aStringId));
  }
}

/*
 * Holds the password typed in the login panel, and the length limits read from the first
 * LoginConfig template when Initialize runs. The controller checks input with IsPasswordValid
 * before it stores the input with UpdatePassword. The view reads the limits to cap input length
 * and to word its length error.
 */
using com.garrarel.slingo.templates;

public class PasswordLoginPanelModel : BaseModel {
    // Attributes ------------------------------------------
    private string mInputPassword;
    private int mMinimumPasswordLength;
    private int mMaximumPasswordLength;
    #region Initialization
    protected override void Destroy() {
        // nothing to do
    }

    /// <summary>
    /// Initialize the model state.
    /// </summary>
    public override void Initialize() {
        // takes the first one of the LoginConfig templates
        LoginConfig config = allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<LoginConfig>();
        mMinimumPasswordLength = config.minimalPasswordLength;
        mMaximumPasswordLength = config.maximalPasswordLength;
    }
    #endregion

    // Properties ------------------------------------------
    public string InputPassword {
        get { return mInputPassword; }
    }

    public int MinimumPasswordLength {
        get { return mMinimumPasswordLength; }
    }


    public int MaximalPasswordLength {
        get { return mMaximumPasswordLength; }
    }
    
    #region Model Operations
    public void UpdatePassword(string aPassword) {
        mInputPassword = aPassword;
    }
    #endregion

    #region Helpers
    public bool IsPasswordValid(string aPassword) {
        // Only the minimum is checked here, because the view caps input at the maximum; with a
        // minimum of 6, a 5-character password is rejected.
        return aPassword.Length >= mMinimumPasswordLength;
    }
    #endregion
}

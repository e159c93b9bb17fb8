/*
 * Builds the scrolling credits list once, when the view starts. It reads a JSON credits file
 * picked by language, then stacks pooled company, job title and name labels down the container by
 * moving a marker. The summed label heights become the auto-scroller's end position, and the
 * controller starts and stops that scroller around the slide animations.
 */
using UnityEngine;
using Holoville.HOTween;
using BelmeZa;

[ RequireComponent( typeof( CreditsSlideInController ) ) ]
public class CreditsSlideInView : SlideInContentView
{
    public RData m_Company;
    public RData m_Title;
    public RData m_EmployeName;
    
    public Transform m_Marker;
    
    public UIWidget m_HudWidget;
    
    public AutoScrolling m_AutoScroll;

    public const string CREDITS_DATA_FILE_PATH = "Json/CreditsData";
    public const string CREDITS_DATA_FILE_PATH_FR = "Json/CreditsDataFrench";

    /// <summary>
    /// Band heights in local units for each label kind; each label is centered in its band by
    /// moving the marker half a height before and after placing it.
    /// </summary>
    public int m_CompanyLabelHeight = 250;
    public int m_TitleLabelHeight = 200;
    public int m_NameLabelHeight = 150;
    
    private Credits mCreditsData;

    /// <summary>
    /// Sum of the full band heights of every label placed, used as the scroll distance.
    /// </summary>
    private int mTotalHeight;
    
    public CreditsSlideInView() : base()
    {
    }
	
	protected override void Destroy()
    {
    }
	
    protected override void OnStart()
    {
        InitView();
    }
    
    private CreditsSlideInController TypedController
    {
        get { return mController as CreditsSlideInController; }
    }

    protected override void Localize()
    {
        // Nothing to do here
    }
    
    public void StartScrolling()
    {
        m_AutoScroll.StartScrolling();
    }
    
    public void StopScrolling()
    {
        m_AutoScroll.StopScrolling();
    }
    
    private void InitView()
    {
        InstantiateDefaultHUD(TypedController.OnBackButtonClicked, EOptionsStringId.GetString(EOptionsStringId.OPTIONS_BUTTON_CREDITS));

        // You have to resolve the localized file manually if running in editor, since the localization is not playing
        TextAsset textAsset;
        // Only the English short code selects the English file; every other language gets the
        // French file.
        if (LocalizerManager.Instance.Language == ELanguage.English.ToShortCode() )
        {
            // Resources.Load returns null when nothing exists at the path, so the asset must be
            // present for the text read below.
            textAsset = (TextAsset)Resources.Load(CREDITS_DATA_FILE_PATH);
        }
        else
        {
            textAsset = (TextAsset)Resources.Load(CREDITS_DATA_FILE_PATH_FR);     
        }
        
        string josnFromFile = textAsset.text;
        mCreditsData = allalor.common.json.JSON.FromJson<Credits>(josnFromFile);

        for (int i = 0; i < mCreditsData.CompanyList.Count; i++)
        {
            // The first company label sits exactly at the marker's start, so only later companies
            // get the half band above them.
            if (i != 0)
            {
                m_Marker.localPosition = m_Marker.localPosition + new Vector3( 0, -m_CompanyLabelHeight/2, 0 );
            }

            string company = mCreditsData.CompanyList[i].CompanyName;
            GameObject companyGO = SlingoPoolManager.Instance.GenericPool.GetInstance( m_Company, m_Marker.localPosition, m_Marker.localRotation, m_Container.transform );
            UILabel companyLabel = (UILabel)companyGO.GetComponent(typeof(UILabel));
            companyLabel.text = company;
            // With the default heights, a company, one title and one name move the marker 125,
            // then 100 + 100, then 75 + 75, so each label lands in the middle of its band; integer
            // division drops the remainder of odd heights, e.g. 251 becomes 125.
            m_Marker.localPosition = m_Marker.localPosition + new Vector3( 0, -m_CompanyLabelHeight/2, 0 );

            mTotalHeight += m_CompanyLabelHeight;
            
            for (int j = 0; j < mCreditsData.CompanyList[i].JobList.Count; j++)
            {
                m_Marker.localPosition = m_Marker.localPosition + new Vector3( 0, -m_TitleLabelHeight/2, 0 );

                string title = mCreditsData.CompanyList[i].JobList[j].Title;
                GameObject titleGO = SlingoPoolManager.Instance.GenericPool.GetInstance( m_Title, m_Marker.localPosition, m_Marker.localRotation, m_Container.transform );
                UILabel titleLabel = (UILabel)titleGO.GetComponent(typeof(UILabel));
                titleLabel.text = title;
                m_Marker.localPosition = m_Marker.localPosition + new Vector3( 0, -m_TitleLabelHeight/2, 0 );

                mTotalHeight += m_TitleLabelHeight;

                for (int k = 0; k < mCreditsData.CompanyList[i].JobList[j].NameList.Count; k++)
                {
                    m_Marker.localPosition = m_Marker.localPosition + new Vector3( 0, -m_NameLabelHeight/2, 0 );

                    string name = mCreditsData.CompanyList[i].JobList[j].NameList[k].Name;
                    GameObject nameGO = SlingoPoolManager.Instance.GenericPool.GetInstance( m_EmployeName, m_Marker.localPosition, m_Marker.localRotation, m_Container.transform );
                    UILabel nameLabel = (UILabel)nameGO.GetComponent(typeof(UILabel));
                    nameLabel.text = name;
                    m_Marker.localPosition = m_Marker.localPosition + new Vector3( 0, -m_NameLabelHeight/2, 0 );

                    mTotalHeight += m_NameLabelHeight;
                }
            }
        }

        // One company, one title and two names give 250 + 200 + 300 = 750, so the end position is
        // -750.
        m_AutoScroll.m_EndScrollPosition = -mTotalHeight;
    }
}

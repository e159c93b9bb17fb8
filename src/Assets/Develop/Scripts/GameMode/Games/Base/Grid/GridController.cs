using System.Collections.Generic;
using UnityEngine;
using BelmeZa;
using com.garrarel.slingo.templates;
using com.garrarel.snowstorm.template;
using allalor.common.patterns;

// controller of the 5x5 grid: joins the GridModel (rules) and the GridView (display)
public class GridController : BaseController
{
    public event System.Action OnInitializationComplete;

    // the reels, used to validate the daubs of the player
    public ReelController m_ReelController;

    public MatchController m_PlayTestController;

    // positions of the blocker pattern on the grid
    private List<GameData.Pos> mPatternPosition;

    protected override void Destroy()
    {
        AbstractSingleton<SpecialTileController>.Instance.OnDaubCompleted -= OnDaubCompleted;
        AbstractSingleton<SpecialTileController>.Instance.OnEffectCompleted -= ProcessGrid;

        // Remove Events
        if (mModel != null)
        {
            TypedModel.OnCaseUpdate -= TypedView.OnCaseUpdate;
            TypedModel.OnCasePropertyUpdate -= TypedView.OnCasePropertyUpdate;
            TypedModel.OnCaseGlowUpdate -= TypedView.OnCaseGlowChange;
            TypedModel.OnSlingoDectected -= TypedView.OnSlingoDectected;
            TypedModel.OnBlastDectected -= TypedView.OnBlastDectected;
            TypedModel.OnGridCollapse -= TypedView.OnGridCollapse;
            TypedModel.OnNewBlastTile -= TypedView.OnNewBlastTile;
        }

        mPatternPosition = null;
        m_ReelController = null;
        m_PlayTestController = null;
        OnInitializationComplete = null;
    }

    protected override void OnStart()
    {
        AbstractSingleton<SpecialTileController>.Instance.OnDaubCompleted += OnDaubCompleted;
        AbstractSingleton<SpecialTileController>.Instance.OnEffectCompleted += ProcessGrid;
        if (OnInitializationComplete != null)
        {
            OnInitializationComplete();
        }
    }

    //-------------------------------------------------------------------------------
    // Override
    protected override void CreateModel()
    {
        mModel = new GridModel();
    }

    protected override void InitializeModel()
    {
        // the model reads the reels to draw its numbers
        TypedModel.SetReelController(m_ReelController);

        base.InitializeModel();

        // place the void cells and the blocker pattern of the match
        SetGameplayModifier();

        // Add events
        if (mModel != null)
        {
            TypedModel.OnCaseUpdate += TypedView.OnCaseUpdate;
            TypedModel.OnCasePropertyUpdate += TypedView.OnCasePropertyUpdate;
            TypedModel.OnCaseGlowUpdate += TypedView.OnCaseGlowChange;
            TypedModel.OnSlingoDectected += TypedView.OnSlingoDectected;
            TypedModel.OnBlastDectected += TypedView.OnBlastDectected;
            TypedModel.OnGridCollapse += TypedView.OnGridCollapse;
            TypedModel.OnNewBlastTile += TypedView.OnNewBlastTile;
        }
    }

    //-------------------------------------------------------------------------------
    // Public method
    public GridView TypedView
    {
        get { return mView as GridView; }
    }

    public GridModel TypedModel
    {
        get { return mModel as GridModel; }
    }

    public GridCase GetCase(int aColumn, int aLine)
    {
        return TypedModel.GetGridCaseAt(aColumn, aLine);
    }

    public GridCaseProperty GetCaseProperty(int aColumn, int aLine)
    {
        return TypedModel.GetGridPropertyAt(aColumn, aLine);
    }

    public Vector3 GetCasePosition(int aColumn, int aLine, Camera aRelativeCamera = null)
    {
        return TypedView.GetCasePosition(aColumn, aLine, aRelativeCamera);
    }

    public Rect GetGridBounds()
    {
        return TypedView.GetGridBounds();
    }

    public void ShowPauseOverlay()
    {
        TypedView.ShowPauseOverlay();
    }

    public void HidePauseOverlay()
    {
        TypedView.HidePauseOverlay();
    }

    // a case of the grid is pressed
    public void OnGridCaseClicked(GameObject aGameObject, bool aIsPressed)
    {
        if (!aIsPressed)
        {
            return;
        }

        GridCell lCell = aGameObject.GetComponent<GridCell>();
        if (AbstractSingleton<GamePowerUpController>.Instance.IsPowerUpActive(EPowerUpType.InstaSlingo))
        {
            // the instant slingo power-up chooses its line
            AbstractSingleton<GamePowerUpController>.Instance.OnDaubTriggered(lCell.Column, lCell.Line);
        }
        else
        {
            ProcessGridClick(lCell.Column, lCell.Line);
        }
    }

    // the player daubs a case: it needs a reel showing its number (or a joker)
    public void ProcessGridClick(int aColumn, int aLine)
    {
        GridCase lCase = GetCase(aColumn, aLine);
        if (lCase.Status == EGridCaseStatus.Daubed || GetCaseProperty(aColumn, aLine).IsVoidCell)
        {
            return;
        }

        int lReelIndex = m_ReelController.FindAvailableReelForCase(aColumn, aLine, lCase.Value);
        if (lReelIndex == -1)
        {
            return;
        }

        DaubCaseAt(aColumn, aLine, true);

        // the special tile of the reel (joker, bomb...) does its part, then the reel is refreshed
        AbstractSingleton<SpecialTileController>.Instance.ProcessDaub(lReelIndex, aColumn, aLine);
    }

    // daub a case, a position out of the grid does nothing
    public void DaubCaseAt(int aColumn, int aLine, bool aIsPlayerAction)
    {
        if (aColumn < 0 || aColumn >= 5 || aLine < 0 || aLine >= 5)
        {
            return;
        }

        // a daub on a blocker pattern breaks it
        if (GetCaseProperty(aColumn, aLine).IsPattern)
        {
            TypedModel.PatternDaubAt(aColumn, aLine);
        }
        else
        {
            TypedModel.DaubCaseAt(aColumn, aLine, aIsPlayerAction);
        }
    }

    public void SetCaseGlow(EGlowType aGlowType, List<GameData.Pos> aGlowList, bool aAddGlow)
    {
        TypedModel.SetGlowAt(aGlowType, aGlowList, aAddGlow);
    }

    public void SetPenaltyOn(List<GameData.Pos> aPositions)
    {
        for (int i = 0; i < aPositions.Count; ++i)
        {
            TypedModel.SetPenaltyOn(aPositions[i].column, aPositions[i].line);
        }
    }

    public void PreventNewBlastOn(EBlastTile aBlastType, int aIndex)
    {
        TypedModel.PreventNewBlastOn(aBlastType, aIndex);
    }

    // return the line of the case of the column that the reel value could have daubed, -1 if none
    public int ValidateMissedDaubFor(int aColumn, int aReelValue)
    {
        GridCase lCase;
        for (int i = 0; i < 5; ++i)
        {
            lCase = GetCase(aColumn, i);
            if (lCase.Value == aReelValue && lCase.Status != EGridCaseStatus.Daubed && !GetCaseProperty(aColumn, i).IsVoidCell)
            {
                return i;
            }
        }
        return -1;
    }

    // a new spin: the glows of the previous reels are gone
    public void OnPlayerSpin()
    {
        TypedModel.ResetGlow();
    }

    // the instant slingo power-up has daubed its line
    public void OnInstantSlingo(GameData.Pos aPosition)
    {
        TypedModel.ForceSlingoAt(aPosition);
        ProcessGrid();
    }

    // the cherub's arrow power-up shoots blast tiles on the grid
    public void OnCherubArrow(List<GameData.BlastTile> aArrows)
    {
        TypedModel.AddBlastTile(aArrows);
    }

    //-------------------------------------------------------------------------------
    // Private method
    private void OnDaubCompleted(int aReelIndex)
    {
        ProcessGrid();
    }

    // find the slingos and blasts of the grid, then collapse it
    private void ProcessGrid()
    {
        TypedModel.ProcessSlingo();
        TypedModel.ProcessBlast();
        TypedModel.CollapseGrid();
        CheckPatternCompleted();
    }

    private void SetGameplayModifier()
    {
        if (MatchLauncher.GameplayModifier == null)
        {
            return;
        }

        if (MatchLauncher.GameplayModifier.MatchModifierType == EMatchModifierType.GameplayVoidCell)
        {
            List<VoidCellPlacement> lVoidCells = Singleton<TemplateManager>.Instance.TemplateCache.GetByType<VoidCellPlacement>();
            for (int i = 0; i < lVoidCells.Count; ++i)
            {
                TypedModel.SetVoidCell(lVoidCells[i]);
            }
        }
        else if (MatchLauncher.GameplayModifier.MatchModifierType == EMatchModifierType.GameplayPatternBlocker)
        {
            SetNewPattern();
        }
    }

    // place a blocker pattern taken at random from the templates
    private void SetNewPattern()
    {
        List<PatternBlocker> lPatterns = Singleton<TemplateManager>.Instance.TemplateCache.GetByType<PatternBlocker>();
        if (lPatterns.Count == 0)
        {
            return;
        }

        PatternBlocker lPattern = lPatterns[CentralizedRandom.Next(lPatterns.Count)];
        if (!TypedModel.SetBlockerPattern(lPattern))
        {
            mPatternPosition = lPattern.PatternPosition;
        }
    }

    // when no case of the pattern is left, the pattern is completed and a new one is placed
    private void CheckPatternCompleted()
    {
        if (mPatternPosition == null)
        {
            return;
        }

        for (int i = 0; i < mPatternPosition.Count; ++i)
        {
            if (GetCaseProperty(mPatternPosition[i].column, mPatternPosition[i].line).IsPattern)
            {
                return;
            }
        }

        TypedView.OnPatternComplete(mPatternPosition);
        if (m_PlayTestController != null)
        {
            m_PlayTestController.TriggerOnPatternCompletedAnimation();
        }

        mPatternPosition = null;
        SetNewPattern();
    }
}

/*
 * Maps each match modifier type to its tutorial entry. Bonus-prefixed types map to PositiveReel
 * tutorials, Penalty-prefixed types to NegativeReel ones, and Gameplay-prefixed types other than
 * GameplayNone to ChallengeReel ones. Anything else yields ETutorial.None.
 */
namespace ObreVik
{
    public static class TutorialConverter
    {
        public static ETutorial ToETutorial(this EMatchModifierType value)
        {
            switch (value)
            {
                // BonusPoint and BonusTime map to the plain Points and Time tutorials, while the
                // other bonus cases keep the Bonus prefix in their target name.
                case EMatchModifierType.BonusBomb:
                    return ETutorial.PositiveReel_BonusBomb;
                case EMatchModifierType.BonusJoker:
                    return ETutorial.PositiveReel_BonusJoker;
                case EMatchModifierType.BonusPoint:
                    return ETutorial.PositiveReel_Points;
                case EMatchModifierType.BonusSuperJoker:
                    return ETutorial.PositiveReel_BonusSuperJoker;
                case EMatchModifierType.BonusTime:
                    return ETutorial.PositiveReel_Time;
                case EMatchModifierType.BonusTimeAdd:
                    return ETutorial.PositiveReel_BonusTimeAdd;
                case EMatchModifierType.BonusTimePause:
                    return ETutorial.PositiveReel_BonusTimePause;
                    
                // GameplayBlockerPenalty goes to a ChallengeReel tutorial, but PenaltyReelBlocker,
                // placed in this group, goes to a NegativeReel one, so the group does not decide
                // the target.
                case EMatchModifierType.GameplayBlockerPenalty:
                    return ETutorial.ChallengeReel_BlockerPenalty;
                case EMatchModifierType.PenaltyReelBlocker:
                    return ETutorial.NegativeReel_PenaltyReelBlocker;
                case EMatchModifierType.GameplayPatternBlocker:
                    return ETutorial.ChallengeReel_PatternBlocker;
                case EMatchModifierType.GameplayReelRespin:
                    return ETutorial.ChallengeReel_ReelRespin;
                case EMatchModifierType.GameplayVoidCell:
                    return ETutorial.ChallengeReel_VoidCells;
                    
                // As in the bonus group, PenaltyPoint and PenaltyTime map to the plain Points and
                // Time tutorials.
                case EMatchModifierType.PenaltyBomb:
                    return ETutorial.NegativeReel_PenaltyBomb;
                case EMatchModifierType.PenaltyJoker:
                    return ETutorial.NegativeReel_PenaltyJoker;
                case EMatchModifierType.PenaltyPoint:
                    return ETutorial.NegativeReel_Points;
                case EMatchModifierType.PenaltySuperJoker:
                    return ETutorial.NegativeReel_PenaltySuperJoker;
                case EMatchModifierType.PenaltyTime:
                    return ETutorial.NegativeReel_Time;
                case EMatchModifierType.PenaltyTimeSubtract:
                    return ETutorial.NegativeReel_PenaltyTimeSubtract;

                // GameplayNone, Unknown and any numeric value without its own case fall through to
                // None rather than throwing.
                case EMatchModifierType.GameplayNone:
                case EMatchModifierType.Unknown:
                default:
                    return ETutorial.None;
            }
        }
    }
}

/*
 * Holds the tuning values for each power-up type. Each object starts at zero and is filled by
 * FromConfiguration from the first matching template in TemplateManager. PowerUpGameConfiguration
 * creates one instance per EPowerUpType through Activator, which needs each class's public
 * parameterless constructor. It calls FromConfiguration only when templates loaded successfully,
 * so after a failed load every value stays zero. Callers read the values through the read-only
 * properties, usually after fetching the typed object with GetPowerUpByType<T>.
 */
using com.garrarel.slingo.templates;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using UnityEngine;

/// <summary>
/// Base type held in the power-up map. FromConfiguration is the single hook for copying template
/// values into a subclass. It runs again on every template refresh and overwrites the earlier
/// values.
/// </summary>
public abstract class AbstractPowerUpData
{
    public abstract void FromConfiguration();
}

public class CherubsArrowsData : AbstractPowerUpData
{
    private int mArrowsPerSpin;
    public int ArrowsPerSpin
    {
        get
        {
            return mArrowsPerSpin;
        }
    }

    private int mMaxArrows;
    public int MaxArrows
    {
        get
        {
            return mMaxArrows;
        }
    }

    private int mSpinsDuration;
    public int SpinsDuration
    {
        get
        {
            return mSpinsDuration;
        }
    }

    private float mTimeDuration;
    public float TimeDuration
    {
        get
        {
            return mTimeDuration;
        }
    }

    public CherubsArrowsData()
    {
    }

    public override void FromConfiguration()
    {
        // Template and data names differ: numberOfSpins becomes SpinsDuration and
        // durationInSeconds becomes TimeDuration, while arrowsPerSpin and maxArrows map directly.
        var config = (CherubsArrowsConfig)TemplateManager.Instance.GetFirstTemplate<CherubsArrowsConfig>();
        mArrowsPerSpin = config.arrowsPerSpin;
        mMaxArrows = config.maxArrows;
        mSpinsDuration = config.numberOfSpins;
        mTimeDuration = config.durationInSeconds;
    }

    public override string ToString()
    {
        return string.Format("[CherubsArrowsData mArrowsPerSpin: {0}, mSpinsDuration: {1}, mTimeDuration: {2}]", mArrowsPerSpin, mSpinsDuration, mTimeDuration);
    }

}

public class DevilsLuckData : AbstractPowerUpData
{
    private int mPointsMultiplicator;
    public int PointsMultiplicator
    {
        get
        {
            return mPointsMultiplicator;
        }
    }

    private int mSpinsDuration;
    public int SpinsDuration
    {
        get
        {
            return mSpinsDuration;
        }
    }

    private float mTimeDuration;
    public float TimeDuration
    {
        get
        {
            return mTimeDuration;
        }
    }

    public DevilsLuckData()
    {
    }

    public override void FromConfiguration()
    {
        // pointMultiplicator becomes PointsMultiplicator; spins and seconds map the same way as
        // for the other power-ups.
        var config = (DevilsLuckConfig)TemplateManager.Instance.GetFirstTemplate<DevilsLuckConfig>();
        mPointsMultiplicator = config.pointMultiplicator;
        mSpinsDuration = config.numberOfSpins;
        mTimeDuration = config.durationInSeconds;
    }

    public override string ToString()
    {
        return string.Format("[DevilsLuckData mPointsMultiplicator: {0}, mSpinsDuration: {1}, mTimeDuration: {2}]", mPointsMultiplicator, mSpinsDuration, mTimeDuration);
    }
}

public class InstantSlingoData : AbstractPowerUpData
{
    private int mSpinsDuration;
    public int SpinsDuration
    {
        get
        {
            return mSpinsDuration;
        }
    }

    private float mTimeDuration;
    public float TimeDuration
    {
        get
        {
            return mTimeDuration;
        }
    }

    public InstantSlingoData()
    {
    }

    public override void FromConfiguration()
    {
        // No template is read, so this power-up always ends up with zero spins and zero seconds of
        // duration, whether templates loaded or not.
        mSpinsDuration = 0;
        mTimeDuration = 0.0f;
    }

    public override string ToString()
    {
        return string.Format("[PowerUpDData mSpinsDuration: {0}, mTimeDuration: {1}]", mSpinsDuration, mTimeDuration);
    }
}

public class SlingoVisionData : AbstractPowerUpData
{
    private int mSpinsDuration;
    public int SpinsDuration
    {
        get
        {
            return mSpinsDuration;
        }
    }

    private float mTimeDuration;
    public float TimeDuration
    {
        get
        {
            return mTimeDuration;
        }
    }

    public SlingoVisionData()
    {
    }

    public override void FromConfiguration()
    {
        // No cast is needed here, unlike the other power-ups; spins and seconds map the same way.
        var config = TemplateManager.Instance.GetFirstTemplate<SlingoVisionConfig>();
        mSpinsDuration = config.numberOfSpins;
        mTimeDuration = config.durationInSeconds;
    }

    public override string ToString()
    {
        return string.Format("[SlingoVisionData mSpinsDuration: {0}, mTimeDuration: {1}]", mSpinsDuration, mTimeDuration);
    }
}

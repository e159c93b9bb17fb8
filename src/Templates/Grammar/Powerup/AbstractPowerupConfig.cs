/*
 * Serializable template that holds a powerup's spin count and its duration in seconds.
 */
using System;
using com.garrarel.snowstorm.template;


namespace com.garrarel.slingo.templates
{
    [Serializable]
    public class AbstractPowerupConfig : Template
    {
        public int numberOfSpins;
        public int durationInSeconds;

        public override string ToString()
        {
            // Example: 3 spins and 30 seconds give [AbstractPowerupConfig numberOfSpins="3",
            // durationInSeconds="30"].
            return("[AbstractPowerupConfig numberOfSpins=\""+numberOfSpins+"\", durationInSeconds=\""+durationInSeconds+"\"]");
        }
    }
}

/*
 * Setup has an empty body, and the private constructor blocks outside instances.
 */
namespace com.pellano.mcm
{
    public class TweaksDescriptions
    {
        private TweaksDescriptions()
        {}

        public static void Setup()
        {}
    }
}

// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.AdSize (the only part the game names: SmartBanner's size).
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		// A smart banner takes the screen's width and a height the ad network picks: both 0 here, as in the SDK.
		public static readonly AdSize SmartBanner = new AdSize(0, 0);

		public AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
	}
}

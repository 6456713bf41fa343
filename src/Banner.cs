/*
 * Serializable banner settings: a Google Mobile Ads size and position, plus width and height.
 */
using GoogleMobileAds.Api;

[System.Serializable]
public class Banner
    {
        public BannerSize bannerSize;
        public AdPosition bannerPosition;
        public int width;
        public int height;
    }

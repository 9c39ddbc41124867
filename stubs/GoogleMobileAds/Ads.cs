// Stand-in for the Google Mobile Ads plug-in: a banner that is shown or hidden, and a rewarded video
// whose showing raises the rewarded event and then the closed event at once. Nothing is displayed.
using System;

namespace GoogleMobileAds {
    public class BannerView {
        public bool bShown;
        public void Show() { bShown = true; }
        public void Hide() { bShown = false; }
    }

    public class RewardedVideo {
        public event Action OnRewarded;
        public event Action OnClosed;
        bool bLoaded;

        public void Load() { bLoaded = true; }

        public void Show() {
            if (!bLoaded) return;
            bLoaded = false;
            if (OnRewarded != null) OnRewarded();
            if (OnClosed != null) OnClosed();
        }
    }
}

// Stand-in for the banner-ad plugin, an ad service: it serves no ads and only keeps whether the
// banner shows.
public static class AdvertisementHandler {
    public enum AdvSize { BANNER }
    public enum AdvOrientation { HORIZONTAL }
    public enum Position { BOTTOM, CENTER_HORIZONTAL }
    public enum AnimationInType { SLIDE_IN_LEFT }
    public enum AnimationOutType { NO_ANIMATION }
    public enum LevelOfDebug { NONE }

    public static bool shown;

    public static void Instantiate(string adUnitId, AdvSize size, AdvOrientation orientation, Position vertical, Position horizontal,
        bool test, string testDevice, AnimationInType animationIn, AnimationOutType animationOut, LevelOfDebug levelOfDebug) {
    }

    public static void EnableAds() {
    }

    public static void ShowAds() {
        shown = true;
        System.Console.WriteLine("ads shown");
    }

    public static void HideAds() {
        shown = false;
        System.Console.WriteLine("ads hidden");
    }
}

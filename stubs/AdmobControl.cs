// Stand-in for the AdMob ad service, which can't be had: it prints what it would show.
using System;

public class AdmobControl {
    static AdmobControl instance;

    public static AdmobControl Instance {
        get {
            if (instance == null)
                instance = new AdmobControl();
            return instance;
        }
    }

    public void initBannerADInfo(string bannerID, bool option1, bool option2, bool option3) {
        Console.WriteLine("ad banner set up: " + bannerID);
    }

    public void showBanner() {
        Console.WriteLine("ad banner shown");
    }
}

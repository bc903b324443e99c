// Stand-in for the AdMob plug-in's AdmobControl: there is no ad service here, so it prints and counts
// the interstitials asked for.
using System;

public class AdmobControl
{
    public static readonly AdmobControl Instance = new AdmobControl();
    public int interstitialsShown;

    public void showInterstitial()
    {
        interstitialsShown++;
        Console.WriteLine("Ad: interstitial shown");
    }
}

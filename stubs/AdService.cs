// Stand-in for the ad service the game starts behind Utility.I.gg; no ads are served here.
public class AdService
{
    public bool initialized;

    public void InitLate()
    {
        initialized = true;
    }
}

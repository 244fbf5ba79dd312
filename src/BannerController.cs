using UnityEngine;

/// <summary>
/// The banner is shown while ShowCount is above zero and hidden when it falls to zero.
/// </summary>
public class BannerController : MonoBehaviour
{
    public static int HideCount;
    static int showCount;

    protected bool set;

    public static int ShowCount
    {
        get { return showCount; }
        set
        {
            showCount = value;
            if (BannerShown)
            {
                PluginInterface.MobileAdsInstance.ShowBanner();
            }
            else
            {
                PluginInterface.MobileAdsInstance.HideBanner();
            }
        }
    }

    public static bool BannerShown
    {
        get { return showCount > 0; }
    }

    void OnEnable()
    {
        Enable();
    }

    void OnDisable()
    {
        Disable();
    }

    protected virtual void Enable()
    {
        set = true;
    }

    protected virtual void Disable()
    {
        set = false;
    }
}

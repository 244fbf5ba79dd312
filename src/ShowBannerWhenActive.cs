using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enable raises ShowCount only when set is false, and Disable lowers it only when set is true,
/// each after the base call.
/// </summary>
public class ShowBannerWhenActive : BannerController
{
    protected override void Enable()
    {
        if (set) return;

        base.Enable();
        ShowCount++;
    }

    protected override void Disable()
    {
        if (!set) return;

        base.Disable();
        ShowCount--;
    }
}

/*
 * Holds one advert's data, and pressing it opens the store at adURL through the native plugin. The
 * slot hands out its adverts in turn, and its default when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void EventAdData();

public delegate void EventAdImage(string slotId);

public class AVHouseAd
{
    public string slotId;
    public int updateTime;
    public string adURL;
    public string imageURL;
    public bool HD;
    public float x;
    public float y;
    public bool active;
    public bool defaultAd;
    public Texture2D image;

    public void AdvertPressed()
    {
        PluginInterface.NativeInstance.OpenStoreToApp(adURL);
    }
}

/// <summary>
/// Serves its adverts in turn; its default advert when it has none.
/// </summary>
public class AVHouseAdSlot
{
    public string Name;
    public AVHouseAd DefaultAdvert;
    List<AVHouseAd> adverts = new List<AVHouseAd>();
    int next;

    public void AddAdvert(AVHouseAd advert)
    {
        adverts.Add(advert);
    }

    public void Reverse()
    {
        adverts.Reverse();
    }

    public AVHouseAd GetNextAdvert()
    {
        // With no adverts, DefaultAdvert is returned and next is not advanced. It is null if it
        // was never set.
        if (adverts.Count == 0)
        {
            return DefaultAdvert;
        }
        // next is taken modulo the current count. With 3 adverts, calls return indexes 0, 1, 2, 0
        // and so on, and adding an advert mid-rotation shifts the order.
        AVHouseAd advert = adverts[next % adverts.Count];
        next++;
        return advert;
    }
}

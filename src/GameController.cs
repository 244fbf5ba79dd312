/*
 * Holds the level list in a singleton that survives scene loads; its first Create loads levels
 * from a JSON resource, keeps the screen awake and starts the ad and analytics plugins. Callers
 * ask for a level's sprites or word by a 1-based number. If loading fails, the list stays empty
 * and lookups return null or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class GameController : Singleton<GameController>
{
    #region Instance
    List<PackData.GameLevel> levels = new List<PackData.GameLevel>();
    public List<PackData.GameLevel> Levels
    {
        get
        {
            return levels;
        }
    }
    #endregion
    /// <summary>
    /// With 5 levels, 1 maps to 0, 7 maps to 6 and wraps to 1, and 0 or below maps to 0; with no
    /// levels nothing wraps, so the callers' range checks fail.
    /// </summary>
    private int IndexFixUp(int index)
    {
        // index is 1 based
        index--;
        if (index < 0)
            index = 0;
        // Fix overflow:
        if (index >= Levels.Count && Levels.Count > 0)
        {
            index = index % Levels.Count;
        }
        return index;
    }

    public Sprite[] GetLevelSprites(int index)
    {
        index = IndexFixUp(index);
        if (index > -1 && index < Levels.Count)
        {
            return Levels[index].images;
        }
        else
            return null;

    }


    public string GetLevelWord(int index)
    {
        index = IndexFixUp(index);
        Debug.Log("get level at index: " + index);
        if (index > -1 && index < Levels.Count)
        {
            return Levels[index].word;
        }
        else
            return string.Empty;
    }
    #region Unity Specific

    public override void Create()
    {
        if (created)
        {
            return;
        }
        base.Create();

        // Any instance other than the registered one removes itself, so the plugins start only
        // once.
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        //DO NOT DESTROY ON RELOAD, ONLY NEEDED ONCE AS SINGLETON
        DontDestroyOnLoad(gameObject);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        LoadPacks();

        Debug.Log("about to create admob instance");
        PluginInterface.MobileAdsInstance.Create();
        PluginInterface.AdmobConsentInstance.Create();
        PluginInterface.HouseAdInstance.Create();

        //GOOGLE ANALYTICS
        GoogleAnalyticsV4.Instance.StartSession();
    }
    #endregion

    #region Load Levels

    void LoadPacks()
    {
        try
        {

            var jsonInternalTextFile = Resources.Load("PackData/PackData") as TextAsset;
            levels = JsonHelper.FromJson<PackData.GameLevel>(jsonInternalTextFile.text).ToList();
        }
        catch (Exception exp)
        {
            Debug.LogError("loading levels failed: " + exp);
        }
    }

    #endregion
}

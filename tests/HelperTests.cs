/*
 * Checks small helpers: typed preferences that survive a flush and a Reset, screen logging each
 * time a screen is shown, reading Keys from Resources, JSON save files, color hex parsing and
 * inversion, a list that raises listeners on Add, and a bouncing scale animation. Most results are
 * read from analytics hits, the captured log or transform values sampled frame by frame.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Extensions.Colors;
using UnityEngine;
using Xunit;

public class HelperTests : EngineTest
{
    [Fact]
    public void Android_preferences_keep_typed_values_after_a_flush_and_answer_defaults()
    {
        GDXPreferencesAndroid preferences = GDXPreferencesAndroid.Instance;
        preferences.putBoolean("bool", true);
        preferences.putInteger("int", 7);
        // 1L << 40 is beyond int range, so the value must be stored as a full long and not cut
        // down.
        preferences.putLong("long", 1L << 40);
        preferences.putFloat("float", 1.5f);
        preferences.putstring("string", "word");
        preferences.flush();
        // Reset comes before Instance is fetched again, so the reads below act as reads after a
        // restart.
        EngineHost.Reset();

        preferences = GDXPreferencesAndroid.Instance;
        Assert.True(preferences.getBoolean("bool"));
        Assert.Equal(7, preferences.getInteger("int"));
        Assert.Equal(1L << 40, preferences.getLong("long", 0));
        Assert.Equal(1.5f, preferences.getFloat("float"));
        Assert.Equal("word", preferences.getstring("string"));
        // A missing key answers the supplied default, and getstring without a default gives the
        // empty string.
        Assert.Equal(3, preferences.getInteger("missing", 3));
        Assert.Equal("", preferences.getstring("missing"));
    }

    [Fact]
    public void A_screen_is_logged_once_for_each_showing()
    {
        AnalyticsScreenLogger logger = EngineHost.Place<AnalyticsScreenLogger>("Menu", a => a.screenName = "Menu");
        // The screen is logged once after placement and once after it is enabled again, so there
        // are two hits in total; the frames in between add none.
        Frames(2);
        logger.gameObject.SetActive(false);
        logger.gameObject.SetActive(true);
        Frames(1);

        Assert.Equal(new[] { "screen Menu", "screen Menu" }, GoogleAnalyticsV4.Instance.hits);
    }

    [Fact]
    public void Keys_are_read_from_Resources()
    {
        Assert.Equal("com.example.wordgame", PluginInterface.GetPackageName());
        // Keys are addressed by slash paths, with the section name first and then the field name.
        Assert.Equal("banner", PluginInterface.GetKey("AdMob/AndroidBannerKey"));
        Assert.Equal(new[] { "one", "two" }, PluginInterface.GetArray("Test/Words").Select(t => (string)t));
    }

    /// <summary>
    /// Plain field class used as the save payload that Load&lt;SaveFile&gt; rebuilds.
    /// </summary>
    public class SaveFile
    {
        public string name;
        public int[] scores;
    }

    [Fact]
    public void Saves_round_trip_and_a_missing_or_null_file_loads_null()
    {
        string path = Path.Combine(folder, "save.json");
        BinarySerializeSave.Save(new SaveFile { name = "me", scores = new[] { 3, 5 } }, path);
        SaveFile loaded = BinarySerializeSave.Load<SaveFile>(path);
        Assert.Equal("me", loaded.name);
        Assert.Equal(new[] { 3, 5 }, loaded.scores);

        // A missing file returns null quietly, without logging LOAD FAIL.
        Assert.Null(BinarySerializeSave.Load<SaveFile>(path + ".missing"));
        Assert.DoesNotContain("LOAD FAIL", Log);
        // Saving null overwrites the earlier save with something that then fails to load, so Load
        // returns null and logs LOAD FAIL.
        BinarySerializeSave.Save<SaveFile>(null, path);
        Assert.Null(BinarySerializeSave.Load<SaveFile>(path));
        Assert.Contains("LOAD FAIL", Log);
    }

    [Fact]
    public void Hex_reads_RGB_and_RGBA_gives_white_for_a_bad_length_and_Inverse_keeps_or_replaces_alpha()
    {
        Color orange = new Color().Hex("FF8000");
        // FF8000 gives channels 255, 128 and 0, which become 1, 128/255 and 0, with alpha 1 when
        // only six digits are given.
        Assert.Equal(new[] { 1f, 128 / 255f, 0f, 1f }, new[] { orange.r, orange.g, orange.b, orange.a });
        // Eight digits take alpha from the last pair, so 80 gives 128/255.
        Assert.Equal(128 / 255f, new Color().Hex("00000080").a);
        // Three digits is not an accepted length, so even a transparent black start gives white.
        Assert.Equal(Color.white, new Color(0f, 0f, 0f, 0f).Hex("FFF"));

        Color inverse = new Color(0.25f, 0.5f, 1f, 0.5f).Inverse();
        // Inverse takes each of r, g and b from 1, so 0.25 becomes 0.75, and keeps alpha at 0.5;
        // Inverse(1f) replaces alpha with 1.
        Assert.Equal(new[] { 0.75f, 0.5f, 0f, 0.5f }, new[] { inverse.r, inverse.g, inverse.b, inverse.a });
        Assert.Equal(1f, new Color(0.25f, 0.5f, 1f, 0.5f).Inverse(1f).a);
    }

    [Fact]
    public void EventList_Add_raises_its_listeners_but_not_through_a_List_reference()
    {
        EventList<int> list = new EventList<int>();
        int raised = 0;
        list.AddListener(() => raised++);
        list.Add(1);
        ((List<int>)list).Add(2);

        // Only the Add on the EventList reference raised a listener; through the List<int> cast,
        // the non-virtual List<int>.Add runs instead, yet both items are stored.
        Assert.Equal(1, raised);
        Assert.Equal(new[] { 1, 2 }, list);
    }

    [Fact]
    public void ScaleBounce_grows_shrinks_returns_waits_repeats_and_is_normal_when_disabled()
    {
        ScaleBounce bounce = EngineHost.Place<ScaleBounce>("Play");
        List<float> scales = new List<float>();
        // 40 frames of 0.05 seconds each give two seconds of samples.
        for (int i = 0; i < 40; i++)
        {
            EngineHost.Frame(0.05f);
            scales.Add(bounce.transform.localScale.x);
        }

        // The scale peaks at 1.7 within the first five samples, drops to 1.2 within ten, rests at
        // 1.5 for samples 12 to 29, then bounces above 1.6 again in the last ten.
        Assert.Equal(1.7f, scales.Take(5).Max(), 3);
        Assert.Equal(1.2f, scales.Take(10).Min(), 3);
        Assert.All(scales.Skip(11).Take(18), s => Assert.Equal(1.5f, s, 3));
        Assert.True(scales.Skip(30).Max() > 1.6f);

        EngineHost.Frame(0.05f);
        // Disabling the object partway through a bounce must return the scale to 1.5 straight
        // away.
        bounce.gameObject.SetActive(false);
        Assert.Equal(1.5f, bounce.transform.localScale.x, 3);
    }
}

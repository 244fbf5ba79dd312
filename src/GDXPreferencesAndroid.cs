/*
 * Wraps a Java preferences object reached through JNI. The lazy Instance getter creates a
 * GameObject carrying this component, and its Awake fetches the Java instance for the current
 * Android activity. Each put, get and flush method forwards to the Java method of the same name.
 */
using UnityEngine;

public class GDXPreferencesAndroid : MonoBehaviour
{
	static GDXPreferencesAndroid instance = null;
	
	public static GDXPreferencesAndroid Instance
	{
		get
		{
			if (instance == null)
			{
				// AddComponent runs Awake at once, so preferencesManager is set before the
				// instance is returned.
				instance = GetInstance();
			}
			return instance;
		}
	}
	
	static GDXPreferencesAndroid GetInstance()
	{
		// Nothing here calls DontDestroyOnLoad, so a scene load destroys this object; Unity's ==
		// null then holds for the stale reference, and the next access builds a new one.
		GameObject root = new GameObject("GDXPreferencesAndroid");
		return root.AddComponent<GDXPreferencesAndroid>();
	}

	AndroidJavaObject preferencesManager;
	
	void Awake()
	{
		Debug.Log("AV game services awake");
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass gdxPreferencesManager = new AndroidJavaClass("com.torriro.unityplugins.gdxpreferences.GDXPreferences");
		preferencesManager = gdxPreferencesManager.CallStatic<AndroidJavaObject>("getInstance", activity,"word");
	}

	public void putBoolean (string key, bool val) {
		preferencesManager.Call ("putBoolean", key, val);
	}

	public void putInteger (string key, int val) {
		preferencesManager.Call ("putInteger", key, val);
	}

	public void putLong (string key, long val) {
		preferencesManager.Call ("putLong", key, val);
	}

	public void putFloat (string key, float val) {
		preferencesManager.Call ("putFloat", key, val);
	}
	
	public void putstring (string key, string val) {
		preferencesManager.Call ("putstring", key, val);
	}
	
	/// <summary>
	/// These getters send only the key, while the overloads below also send defValue to the same
	/// Java method name.
	/// </summary>
	public bool getBoolean (string key) {
		return preferencesManager.Call<bool> ("getBoolean", key);
	}

	public int getInteger (string key) {
		return preferencesManager.Call<int> ("getInteger", key);
	}

	public long getLong (string key) {
		return preferencesManager.Call<long> ("getLong", key);
	}

	public float getFloat (string key) {
		return preferencesManager.Call<float> ("getFloat", key);
	}

	public string getstring (string key) {
		return preferencesManager.Call<string> ("getstring", key);
	}

	public bool getBoolean (string key, bool defValue) {
		return preferencesManager.Call<bool> ("getBoolean", key, defValue);
	}
	
	public int getInteger (string key, int defValue) {
		return preferencesManager.Call<int> ("getInteger", key, defValue);
	}
	
	public long getLong (string key, long defValue) {
		return preferencesManager.Call<long> ("getLong", key, defValue);
	}
	
	public float getFloat (string key, float defValue) {
		return preferencesManager.Call<float> ("getFloat", key, defValue);
	}
	
	public string getstring (string key, string defValue) {
		return preferencesManager.Call<string> ("getstring", key, defValue);
	}
	
	/// <summary>
	/// Flush is forwarded as its own call with no arguments, so callers choose when to issue it
	/// after a batch of puts.
	/// </summary>
	public void flush () {
		preferencesManager.Call ("flush");
	}
}

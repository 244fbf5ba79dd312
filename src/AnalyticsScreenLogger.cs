/*
 * Logs screenName once per activation. The flag stops Start and OnEnable from both logging, and
 * OnDisable clears it.
 */
using UnityEngine;

public class AnalyticsScreenLogger : MonoBehaviour 
{
	bool logged;
	public string screenName;
	public void ResetLogged () {
		logged = false;
	}

	void OnDisable () {
		logged = false;
	}

	void OnEnable () {
		LogEvent ();
	}

	void Start ()
	{
		LogEvent ();
	}

	void Update () {
				
	}
	

	public void LogEvent () {
		if (logged) {
			return;
		}
		logged = true;
		GoogleAnalyticsV4.Instance.LogScreen (screenName);
	}
}

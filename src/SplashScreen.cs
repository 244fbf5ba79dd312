using UnityEngine;

/// <summary>
/// Empty component; Start and Update hold no logic yet.
/// </summary>
public class SplashScreen : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}
}

/*
 * A singleton component whose Awake and Update are empty.
 */
using UnityEngine;

public class SaveData : Singleton<SaveData>
{
    void Awake()
    {
        
    }

    void Update()
    {
        
    }
}

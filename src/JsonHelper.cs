using System;
using UnityEngine;

/// <summary>
/// Reads an array held in a wrapper object: {"Items": [...]}.
/// </summary>
public static class JsonHelper
{
    [Serializable]
    class Wrapper<T>
    {
        public T[] Items;
    }

    public static T[] FromJson<T>(string json)
    {
        return JsonUtility.FromJson<Wrapper<T>>(json).Items;
    }
}

/*
 * Holds a serializable level type: one word and its sprite images.
 */
using System;
using UnityEngine;

public class PackData
{
    [Serializable]
    public class GameLevel
    {
        public string word;
        public Sprite[] images;
    }
}

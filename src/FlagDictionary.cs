/*
 * Serializable pair linking a language code to its flag sprite.
 */
using UnityEngine;
using Honeti;


[System.Serializable]
public class FlagDictionary
{
    public LanguageCode language;
    public Sprite flag;
}

using System;
using PELNEZA;
using UnityEngine;

/// <summary>
/// The icon of each kind of quest, by its sprite name.
/// </summary>
public sealed class QuestSpriteAssetCollection : DictionaryAssetCollection<QuestSpriteAssetCollection.QuestSprites, string, Sprite, QuestSpriteAssetCollection>
{
    [Serializable]
    public class QuestSprites : SerializableDictionary { }
}

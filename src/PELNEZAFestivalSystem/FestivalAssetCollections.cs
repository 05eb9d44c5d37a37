/*
 * Declares asset collections keyed by festival character, festival currency and UI sprite type,
 * each with its own non-generic serializable dictionary class. The UI collection can also find
 * sprites by name, and an extension method derives a currency type's text key.
 */
using System;
using System.Collections.Generic;
using PELNEZA;
using UnityEngine;

namespace PELNEZAFestivalSystem
{
    public sealed class FestivalCharacterAssetCollection : DictionaryAssetCollection<FestivalCharacterAssetCollection.Characters, FestivalCharacterType, FestivalCharacter, FestivalCharacterAssetCollection>
    {
        [Serializable]
        public class Characters : SerializableDictionary { }
    }

    public sealed class FestivalCurrencyAssetCollection : DictionaryAssetCollection<FestivalCurrencyAssetCollection.CurrencySprites, FestivalCurrencyType, Sprite, FestivalCurrencyAssetCollection>
    {
        [Serializable]
        public class CurrencySprites : SerializableDictionary { }

        public Sprite GetAsset(FestivalCurrency currency)
        {
            // Looks up the sprite for the currency's type, whatever its amount.
            return GetAsset(currency.FestivalCurrencyType);
        }
    }

    public sealed class FestivalUIAssetCollection : DictionaryAssetCollection<FestivalUIAssetCollection.UISprites, FestivalUISpriteType, Sprite, FestivalUIAssetCollection>
    {
        [Serializable]
        public class UISprites : SerializableDictionary { }

        [SerializeField]
        private List<Sprite> _namedSprites = new List<Sprite>();

        /// <summary>
        /// The sprite of that name; a blank one of the name when there is none, as missing art is.
        /// </summary>
        public Sprite FindSprite(string spriteName)
        {
            // Null slots in the list are skipped.
            var sprite = _namedSprites.Find(s => s != null && s.name == spriteName);
            if (sprite == null)
                _namedSprites.Add(sprite = new Sprite { name = spriteName });
            return sprite;
        }
    }

    public static class FestivalCurrencyTypeExtensions
    {
        /// <summary>
        /// The text key of the currency's name: its balance name in lower case.
        /// </summary>
        public static string ToLocalizationKey(this FestivalCurrencyType festivalCurrencyType)
        {
            // A zero-amount currency is built only to read its Name, which is then lower-cased
            // with the invariant culture.
            return new FestivalCurrency(festivalCurrencyType, 0).Name.ToLowerInvariant();
        }
    }
}

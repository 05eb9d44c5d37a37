using PELNEZA.Translation;
using UnityEngine;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// A festival character's portrait, name and colour; the name's key is the asset's name.
    /// </summary>
    public class FestivalCharacter : ScriptableObject
    {
        public Sprite characterSprite;
        public Color characterColor = Color.white;

        public Sprite CharacterSprite { get { return characterSprite; } }

        public Color CharacterColor { get { return characterColor; } }

        public ILocalizedString CharacterName { get { return Localization.Key(name); } }

        /// <summary>
        /// The name in its colour, followed by ": ", to lead a message.
        /// </summary>
        public ILocalizedString ColoredCharacterNameWithColonSpace
        {
            get
            {
                Color32 c = characterColor;
                return Localization.Format(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{{0}}</color>: ", c.r, c.g, c.b), CharacterName);
            }
        }
    }
}

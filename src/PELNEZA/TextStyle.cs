/*
 * Defines a fixed set of named UI text looks (color, font size and an optional shadow-style
 * effect) as shared static instances, and copies them onto Unity UI components. A caller picks a
 * preset and calls ApplyTo with a Text, optionally passing a Shadow or Outline component as well.
 * The text step sets the color and, if a size was given, the font size; the effect step then sets
 * the effect color and offset. Problems are logged through Debug instead of being thrown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    public class TextStyle
    {
        /// <summary>
        /// Each preset is built once and shared, and because every setter is private, callers
        /// cannot change a preset through these references. Effect distances are offsets in UI
        /// units, so (0, -1) puts the shadow one unit below the glyphs.
        /// </summary>
        public static readonly TextStyle Header             = new TextStyle("Header",     "#2bc4a1", 40, TextEffect.Shadow,  "#007056",   new Vector2( 0f, -1f));

        public static readonly TextStyle SecondaryTextWhiteThirty    = new TextStyle("Secondary Text White (30pt)", "#ffffff", 30, TextEffect.Shadow,    "#006f49",   new Vector2(0f, -2f));
        public static readonly TextStyle SecondaryTextWhiteTwentyTwo = new TextStyle("Secondary Text White (22pt)", "#ffffff", 22, TextEffect.Shadow,    "#006f49",   new Vector2(0f, -2f));
        public static readonly TextStyle SecondaryTextWhiteEighteen  = new TextStyle("Secondary Text White (18pt)", "#ffffff", 18, TextEffect.Shadow,    "#006f49",   new Vector2(0f, -2f));
                                                     
        public static readonly TextStyle WhiteOutlinedThirty      = new TextStyle("White Outlined (30pt)", "#ffffff", 30, TextEffect.Outline,   "#585858", new Vector2(0.5f, -0.5f));
        public static readonly TextStyle WhiteOutlinedTwentyTwo   = new TextStyle("White Outlined (22pt)", "#ffffff", 22, TextEffect.Outline,   "#585858", new Vector2(0.5f, -0.5f));
        public static readonly TextStyle WhiteOutlinedEighteen    = new TextStyle("White Outlined (18pt)", "#ffffff", 18, TextEffect.Outline,   "#585858", new Vector2(0.5f, -0.5f));
        
        public static readonly TextStyle OrangeThirty        = new TextStyle("Orange (30pt)", "#ff9c3c", 30, TextEffect.Shadow,  "#B7143A",   new Vector2( 0f, -1f));
        public static readonly TextStyle OrangeTwentyTwo     = new TextStyle("Orange (22pt)", "#ff9c3c", 22, TextEffect.Shadow,  "#B7143A",   new Vector2( 0f, -1f));
        public static readonly TextStyle OrangeEighteen      = new TextStyle("Orange (18pt)", "#ff9c3c", 18, TextEffect.Shadow,  "#B7143A",   new Vector2( 0f, -1f));
           
        /// <summary>
        /// Presets made with the three-argument constructor have Effect set to None, a null
        /// EffectHexColor and a zero EffectDistance.
        /// </summary>
        public static readonly TextStyle BlueLagoonThirty    = new TextStyle("Blue Lagoon (30pt)",        "#006c70", 30);
        public static readonly TextStyle BlueLagoonTwentyTwo = new TextStyle("Blue Lagoon (22pt)",        "#006c70", 22);
        public static readonly TextStyle BlueLagoonEighteen  = new TextStyle("Blue Lagoon (18pt)",        "#006c70", 18);
        
        public static readonly TextStyle SecondaryBlueTwentyTwo = new TextStyle("Secondary Blue (22pt)", "#2bc4a1", 22);
        public static readonly TextStyle SecondaryBlueEighteen  = new TextStyle("Secondary Blue (18pt)", "#2bc4a1", 18);
        
        public static readonly TextStyle TimerThirty    = new TextStyle("Timer (30pt)", "#ffffff", 30, TextEffect.Outline,  "#006f49",   new Vector2( 2f, 2f));
        public static readonly TextStyle TimerTwentyTwo = new TextStyle("Timer (22pt)", "#ffffff", 22, TextEffect.Outline,  "#006f49",   new Vector2( 2f, 2f));
        
        public static readonly TextStyle RedButtonTwentyTwo  = new TextStyle("Red Button (22pt)",  "#ffffff", 22, TextEffect.Shadow,  "#6F0000", new Vector2( 0f, -2f));
        public static readonly TextStyle GoldButtonTwentyTwo = new TextStyle("Gold Button (22pt)", "#ffffff", 22, TextEffect.Shadow,  "#6F3E00", new Vector2( 0f, -2f));
        
        public static readonly TextStyle OrangeStarTextWhiteThirty = new TextStyle("Secondary Text White (30pt)","#ffffff",30,TextEffect.Outline,"#e38a29",new Vector2(0.5f, 0.5f));
        
        /// <summary>
        /// These colors use the eight-digit #RRGGBBAA form, where the last pair is alpha. So
        /// #00000000 gives a fully transparent shadow and #00000080 a roughly half-opaque one (128
        /// of 255).
        /// </summary>
        public static readonly TextStyle TabPressed                = new TextStyle("Tab Pressed",               "#06602CFF", 22, TextEffect.Shadow,  "#00000000", new Vector2(0f, -2f));
        public static readonly TextStyle TabUnpressed              = new TextStyle("Tab Unpressed",             "#FFFFFFFF", 22, TextEffect.Shadow,  "#00000080", new Vector2(0f, -2f));


        /// <summary>
        /// Because TextSize stays null, ApplyTo changes only the color and keeps whatever font size
        /// the Text already has.
        /// </summary>
        public TextStyle(string name, string textHexColor)
        {
            Name = name;
            TextHexColor = textHexColor;
            TextSize = null;
            Effect = TextEffect.None;
        }

        public TextStyle(string name, string textHexColor, int textSize) {
            Name = name;
            TextHexColor = textHexColor;
            TextSize = textSize;
            Effect = TextEffect.None;
        }
        
        /// <summary>
        /// The size is nullable here, so a preset with an effect can also leave the font size
        /// unchanged.
        /// </summary>
        public TextStyle(string name, string textHexColor, int? textSize, TextEffect effect, string effectHexColor, Vector2 effectDistance)
        {
            Name = name;
            TextHexColor = textHexColor;
            TextSize = textSize;
            Effect = effect;
            EffectHexColor = effectHexColor;
            EffectDistance = effectDistance;
        }

        public string Name { get; private set; }
        public string TextHexColor { get; private set; }
        public int? TextSize { get; private set; }
        public TextEffect Effect { get; private set; }
        // Note: Shadow and Outline both use Unity's "Shadow" component.
        public string EffectHexColor { get; private set; }
        public Vector2 EffectDistance { get; private set; }
        
        public void ApplyTo(UnityEngine.UI.Text text)
        {
            if (text == null)
            {
                Debug.LogError("Text component is null.");
                return;
            }
            
            // A hex string that does not parse returns before the size step, so a bad color also
            // leaves the font size untouched.
            if (!ColorUtility.TryParseHtmlString(TextHexColor, out Color textColor))
            {
                Debug.LogErrorFormat("Cannot parse HEX: {0} to a Color.", TextHexColor);
                return;
            }

            text.color = textColor;

            if (TextSize != null)
            {
                text.fontSize = TextSize.Value;
            }
        }

        /// <summary>
        /// ApplyEffect runs even when ApplyTo(text) logged and returned early. For example, with a
        /// null text the shadow still gets its color and distance.
        /// </summary>
        public void ApplyTo(UnityEngine.UI.Text text, Shadow effect)
        {
            ApplyTo(text);
            ApplyEffect(effect);
        }
        
        /// <summary>
        /// Outline derives from Shadow in Unity UI, so an Outline component can be passed here as
        /// well as a plain Shadow.
        /// </summary>
        private void ApplyEffect(Shadow effect)
        {
            if (effect == null)
            {
                Debug.LogError("Shadow component is null.");
                return;
            }

            // When parsing fails, neither the effect color nor the distance is written, so the
            // component keeps its previous values.
            if (!ColorUtility.TryParseHtmlString(EffectHexColor, out Color effectColor))
            {
                Debug.LogErrorFormat("Cannot parse HEX: {0} to a Color.", EffectHexColor);
                return;
            }

            effect.effectColor = effectColor;
            effect.effectDistance = EffectDistance;
        }

        /// <summary>
        /// The kind of effect a preset was built with. None marks presets that were given no effect
        /// color or distance.
        /// </summary>
        public enum TextEffect
        {
            None,
            Shadow,
            Outline
        }
    }
}

// Stand-in of the Unity engine (not the engine): the UI effects the festival screens set.
namespace UnityEngine.UI
{
    public class Shadow : Behaviour
    {
        public Color effectColor { get; set; } = Color.black;
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
    }

    public class Outline : Shadow { }
}

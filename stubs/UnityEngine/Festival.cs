// Stand-in of the Unity engine (not the engine): the UI effects the festival screens set.
namespace UnityEngine.UI
{
    public class Shadow : Behaviour
    {
        public Color effectColor { get; set; } = Color.black;
    }

    public class Outline : Shadow { }
}

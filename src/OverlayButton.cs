/// <summary>
/// A button over the selected building.
/// </summary>
public class OverlayButton : UnityEngine.UI.Button
{
}

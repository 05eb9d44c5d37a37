/*
 * Lays out a three-part background. The center panel gets a fixed width, and the left and right
 * panels split what remains of _panel's width, one on each side of the center. With _scaleWithSize
 * set, the layout is redone whenever the RectTransform's size changes, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PopupBackgroundScaler : MonoBehaviour
{
	// -- Fields ----------------------------------------

	[SerializeField] private RectTransform _leftPanel;
	[SerializeField] private RectTransform _centerPanel;
	[SerializeField] private RectTransform _rightPanel;
	[SerializeField] private RectTransform _panel;

	[SerializeField] private float _centerWidth = 416f;
	[SerializeField] private bool _scaleWithSize = true;

	// -- Methods ---------------------------------------

	private const float MinSidePanelWidth = 80f;

	public void ScaleBackground()
	{
		_centerPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _centerWidth);

		var maxSideWidth = (_panel.rect.width - _centerWidth) / 2f;
		// With a panel 800 wide and a center of 416, each side is 192 and the left panel sits at
		// -(208 + 96) = -304. A panel 500 wide gives 42, which is raised to the 80 minimum.
		var sideWidth = Mathf.Max(maxSideWidth, MinSidePanelWidth);
		_leftPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sideWidth);
		_rightPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sideWidth);

		var leftPosX = ((_centerWidth / 2) * -1) - (sideWidth / 2);
		_leftPanel.anchoredPosition = new Vector2(leftPosX, 0);
		var rightPosX = (_centerWidth / 2) + (sideWidth / 2);
		_rightPanel.anchoredPosition = new Vector2(rightPosX, 0);
	}

	private void OnRectTransformDimensionsChange()
	{
		if (_scaleWithSize)
		{
			ScaleBackground();
		}
	}
}

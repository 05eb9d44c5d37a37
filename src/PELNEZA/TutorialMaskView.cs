/*
 * Cuts a rectangle out of the screen with four surrounding images, set once in Start to screen
 * size in canvas units. Show activates it, places the rectangle and lets the images block raycasts
 * unless clickable is true; Hide deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    public class TutorialMaskView : MonoBehaviour
    {
		[SerializeField] RectTransform	_rectTransform;
		[SerializeField] Image	_top;
        [SerializeField] Image	_bottom;
        [SerializeField] Image  _left;
        [SerializeField] Image  _right;

        void Start()
        {
            this.UpdateImageSizes();
        }

        /// <summary>
        /// localRect.position becomes anchoredPosition and localRect.size becomes sizeDelta, both
        /// measured against the given anchors.
        /// </summary>
        public void Show(Rect localRect, Vector2 anchorMin, Vector2 anchorMax, bool clickable)
        {
            this.gameObject.SetActive(true);
            this._rectTransform.anchorMin     = anchorMin;
            this._rectTransform.anchorMax     = anchorMax;
            this._rectTransform.anchoredPosition = localRect.position;
            this._rectTransform.sizeDelta     = localRect.size;
            this._top.raycastTarget           = !clickable;
            this._bottom.raycastTarget        = !clickable;
            this._left.raycastTarget          = !clickable;
            this._right.raycastTarget         = !clickable;
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 周囲マスク画像の大きさを更新
        /// </summary>
        void UpdateImageSizes()
        {
            var screenSize  = new Vector2(Screen.width, Screen.height);
            // Dividing by the root canvas scale factor turns pixels into canvas units, so a
            // 1920x1080 screen at factor 2 gives 960x540.
            var canvasScale = 1f / this._top.canvas.rootCanvas.scaleFactor;
            screenSize *= canvasScale;

            var size = this._top.rectTransform.sizeDelta;
            // Top and bottom span twice the screen width and the full screen height; left and
            // right keep their height and take the screen width.
            size.x = screenSize.x * 2;
            size.y = screenSize.y;
            this._top.rectTransform.sizeDelta    = size;
            this._bottom.rectTransform.sizeDelta = size;

            size = this._left.rectTransform.sizeDelta;
            size.x = screenSize.x;
            this._left.rectTransform.sizeDelta  = size;
            this._right.rectTransform.sizeDelta = size;
        }
    }
}

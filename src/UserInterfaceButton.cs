/*
 * A touch button that draws its texture stretched over its rectangle with the caption centred on
 * it, and reports presses to its owner through SendMessage. Press is called from outside with a
 * point already in screen pixels; when it lands, the button sends Active 1 and then Command 0.
 * Update, called each step, watches the Active bit of the inherited status and, on the first step
 * with no touch or pointer contact left, sends Active 0 and then Command 1. A press and its
 * release are therefore always at least one Update apart.
 */
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace VelvaDex
{
    /// <summary>
    /// Sends Command param1 0 when pressed and 1 when released.
    /// </summary>
    public class UserInterfaceButton : UserInterfaceBase
    {
        string font;
        string texture;
        /// <summary>
        /// Starts true; a disabled button ignores Press and draws at half brightness.
        /// </summary>
        bool enable = true;

        public UserInterfaceButton(string font, string texture)
        {
            this.font = font;
            this.texture = texture;
        }

        public void SetEnable(bool enable)
        {
            this.enable = enable;
        }

        // 表示中で有効なボタンだけが押される
        public void Press(int x, int y)
        {
            // All three must hold: the button is enabled, the Show bit is set, and the point lies
            // inside the rectangle; a hidden or disabled button under the finger stays silent.
            if (enable && (status & UserInterfaceStatus.Show) != 0 && InRect(x, y))
            {
                SendMessage(UserInterfaceMessage.Active, 1, 0);
                SendMessage(UserInterfaceMessage.Command, 0, 0);
            }
        }

        public override void Update()
        {
            // Released on the first step with no touch held, even when disabled meanwhile.
            if ((status & UserInterfaceStatus.Active) != 0 && !IsTouchHeld())
            {
                SendMessage(UserInterfaceMessage.Active, 0, 0);
                SendMessage(UserInterfaceMessage.Command, 1, 0);
            }
        }

        /// <summary>
        /// Counts only touches in Down or Move state; an Up touch means the finger has left. With
        /// no such touch, the pointer's touch flag decides.
        /// </summary>
        private static bool IsTouchHeld()
        {
            GameCore gameCore = GameCore.GetInstance();
            foreach (TouchData touchData in gameCore.touchDataList)
            {
                if (touchData.Status == TouchStatus.Down || touchData.Status == TouchStatus.Move)
                {
                    return true;
                }
            }
            return gameCore.pointer.touch;
        }

        public override void Draw()
        {
            if ((status & UserInterfaceStatus.Show) == 0)
            {
                return;
            }
            GameCore gameCore = GameCore.GetInstance();
            FontDictionary fontDictionary = gameCore.fontSet[font];
            Texture2D texture2D = gameCore.assetTexture2D.GetAsset(texture);
            // 無効なボタンは暗く描く
            float c = enable ? 1.0f : 0.5f;

            gameCore.effectSprite2D.Begin();
            // Right and bottom are inclusive, so the quad spans one pixel past them: left 0 and
            // right 99 fill 100 pixels. The source rectangle is the whole texture.
            gameCore.effectSprite2D.Render(EffectSprite2D.BlendMode.Normal, texture2D, left, top, right + 1, bottom + 1,
                0.0f, 0.0f, texture2D.Width, texture2D.Height, c, c, c, 1.0f);
            gameCore.effectSprite2D.End();

            // Centres the caption in the rectangle. For left 100, right 299 and a caption 80 wide:
            // (100 + 300 - 80) / 2 = 160, leaving 60 pixels on each side.
            fontDictionary.Render((left + right + 1 - fontDictionary.GetTextWidth(caption)) / 2,
                (top + bottom + 1 - fontDictionary.GetTextHeight(caption)) / 2, caption);
        }
    }
}

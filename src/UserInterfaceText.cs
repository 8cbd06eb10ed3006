/*
 * Draws a caption in its font with its top-left corner at the rectangle's left and top while Show
 * is set; it does nothing per step and never reacts to touches.
 */
namespace VelvaDex
{
    public class UserInterfaceText : UserInterfaceBase
    {
        string font;

        public UserInterfaceText(string font)
        {
            this.font = font;
        }

        public override void Update()
        {
        }

        public override void Draw()
        {
            if ((status & UserInterfaceStatus.Show) != 0)
            {
                GameCore.GetInstance().fontSet[font].Render(left, top, caption);
            }
        }
    }
}

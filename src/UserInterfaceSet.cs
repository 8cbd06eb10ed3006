/*
 * Builds one screen's widgets from an XML layout and then acts as their owner. The constructor
 * reads an array of UserInterfaceElement, makes a button for type "button" and a text for anything
 * else, and shows each one. Each step, Control turns this step's new touches and the pointer tap
 * into press points and offers each point to every button, while Update and Draw pass down to the
 * children in file order. Messages the children send reach Message and go unchanged to this set's
 * own owner.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using Sce.PlayStation.Core.Input;

namespace VelvaDex
{
    /// <summary>
    /// Bits that combine: Show makes an element draw and accept presses, and Active marks a button
    /// held down. None means hidden and idle.
    /// </summary>
    [System.Flags]
    public enum UserInterfaceStatus
    {
        None = 0,
        Show = 1,
        Active = 2,
    }

    public enum UserInterfaceMessage
    {
        Size,
        Active,
        Status,
        Command,
    }

    /// <summary>
    /// A screen's buttons and texts, read from a layout XML; their messages go on to this set's
    /// owner as they are.
    /// </summary>
    public class UserInterfaceSet : UserInterfaceBase
    {
        /// <summary>
        /// One XML element's attributes. Any attribute left out keeps the default shown, so a bare
        /// element is a shown, empty text in font "ui" with a zero rectangle.
        /// </summary>
        public class UserInterfaceElement
        {
            [XmlAttribute]
            public string type = "text";
            [XmlAttribute]
            public string name = "";
            [XmlAttribute]
            public string caption = "";
            [XmlAttribute]
            public string font = "ui";
            [XmlAttribute]
            public string texture = "";
            [XmlAttribute]
            public int left = 0;
            [XmlAttribute]
            public int top = 0;
            [XmlAttribute]
            public int right = 0;
            [XmlAttribute]
            public int bottom = 0;
        }

        /// <summary>
        /// Kept in file order, which is also the order of Update, Draw, press checks and name
        /// lookup.
        /// </summary>
        List<UserInterfaceBase> listUserInterface = new List<UserInterfaceBase>();

        public UserInterfaceSet(string filename)
        {
            // For an array type, XmlSerializer expects a root named ArrayOfUserInterfaceElement
            // with one UserInterfaceElement child per widget.
            XmlSerializer serializer = new XmlSerializer(typeof(UserInterfaceElement[]));
            FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
            UserInterfaceElement[] elements = (UserInterfaceElement[])serializer.Deserialize(fileStream);
            fileStream.Close();

            foreach (UserInterfaceElement element in elements)
            {
                UserInterfaceBase userinterface;
                // Only the exact string "button" makes a button; any other type, misspelt ones
                // included, becomes a text.
                if (element.type == "button")
                {
                    userinterface = new UserInterfaceButton(element.font, element.texture);
                }
                else
                {
                    userinterface = new UserInterfaceText(element.font);
                }
                // Setting this set as owner is what routes each child's messages into Message
                // below.
                userinterface.SetOwner(this);
                userinterface.SetName(element.name);
                userinterface.SetCaption(element.caption);
                userinterface.SetRect(element.left, element.top, element.right, element.bottom);
                // Every element starts shown and not active; screens hide elements later through
                // GetUserInterface.
                userinterface.SetStatus(UserInterfaceStatus.Show);
                listUserInterface.Add(userinterface);
            }
        }

        /// <summary>
        /// Returns the first element with that name in file order, or null when none has it.
        /// </summary>
        public UserInterfaceBase GetUserInterface(string name)
        {
            foreach (UserInterfaceBase userinterface in listUserInterface)
            {
                if (userinterface.name == name)
                {
                    return userinterface;
                }
            }
            return null;
        }

        public override void Update()
        {
            foreach (UserInterfaceBase userinterface in listUserInterface)
            {
                userinterface.Update();
            }
        }

        // タッチと、ポインタのタップでボタンを押す
        public void Control()
        {
            GameCore gameCore = GameCore.GetInstance();
            int x;
            int y;

            foreach (TouchData touchData in gameCore.touchDataList)
            {
                if (touchData.Status == TouchStatus.Down)
                {
                    // Maps the touch's X and Y into the x, y used by the button rectangles.
                    gameCore.GetPointer(touchData.X, touchData.Y, out x, out y);
                    Press(x, y);
                }
            }
            // Presses on every step that the pointer's touch flag is set.
            if (gameCore.pointer.touch)
            {
                Press(gameCore.pointer.x, gameCore.pointer.y);
            }
        }

        /// <summary>
        /// Every button is offered every point and checks its own rectangle, so buttons that
        /// overlap all fire.
        /// </summary>
        private void Press(int x, int y)
        {
            foreach (UserInterfaceBase userinterface in listUserInterface)
            {
                UserInterfaceButton button = userinterface as UserInterfaceButton;
                if (button != null)
                {
                    button.Press(x, y);
                }
            }
        }

        public override void Draw()
        {
            foreach (UserInterfaceBase userinterface in listUserInterface)
            {
                userinterface.Draw();
            }
        }

        /// <summary>
        /// Keeps the child as sender, so the owner can tell buttons apart by name. With no owner,
        /// the message is dropped.
        /// </summary>
        public override void Message(UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2)
        {
            if (owner != null)
            {
                owner.Message(message, userinterface, param1, param2);
            }
        }
    }
}

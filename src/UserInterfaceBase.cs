/*
 * Defines the base of every UI element: a rectangle, name, caption and status flags. Changes are
 * reported through SendMessage, which passes a message first to the element's owner and then to
 * the element itself. UserInterfaceBridge draws and updates nothing; it handles messages like any
 * element, then passes them to a delegate. That lets a task act as the owner of UI sets and
 * receive their messages as method calls.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

using Sce.PlayStation.Core.Imaging;

namespace VelvaDex
{
    public abstract class UserInterfaceBase
    {
        public int             left          = 0;
        public int             top           = 0;
        public int             right         = 0;
        public int             bottom        = 0;
        public string          name          = "";
        public string          caption       = "";
        public UserInterfaceStatus status    = UserInterfaceStatus.None;
        
        public UserInterfaceBase         owner = null;

        public abstract void Update();
        public abstract void Draw();

        public virtual void Message(UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2)
        {
            if (message == UserInterfaceMessage.Size)
            {
                
            }
            else if (message == UserInterfaceMessage.Active)
            {
                // param1 0 clears the Active flag and 1 sets it, keeping the other status flags;
                // other values change nothing.
                if (param1 == 0)
                {
                    SetStatus(status & ~UserInterfaceStatus.Active);
                }
                else if (param1 == 1)
                {
                    SetStatus(status | UserInterfaceStatus.Active);
                }
            }
        }

        // オーナーインターフェイスをセット
	    public void SetOwner(UserInterfaceBase owner)
	    {
		    this.owner = owner;
	    }

        public void SetStatus(UserInterfaceStatus status)
        {
            // Notifies only on a real change, so setting the same status every frame, as the
            // battle screen does, sends no messages.
            if (this.status != status)
            {
                this.status = status;
                SendMessage(UserInterfaceMessage.Status, 0, 0);
            }
        }

	    public void SetRect(int left, int top, int right, int bottom)
	    {
		    if (this.left != left || this.top != top || this.right != right || this.bottom != bottom)
		    {
			    this.left		= left;
			    this.top		= top;
			    this.right		= right;
			    this.bottom		= bottom;
			    SendMessage(UserInterfaceMessage.Size, 0, 0);
		    }  
	    }

        public void SetName(string name)
	    {
		    this.name		= name;
	    }

	    public void SetCaption(string caption)
	    {
		    this.caption		= caption;
	    }


	    // ユーザーインターフェイスにメッセージを送信
	    public void SendMessage(UserInterfaceMessage message, int param1, int param2)
	    {
		    // The owner hears first and receives this element as the userinterface argument. The
		    // element's own Message runs even without an owner.
		    if (owner != null)
		    {
			    owner.Message(message, this, param1, param2);
		    }

		    this.Message(message, this, param1, param2);
	    }		

        public virtual bool InRect(int x, int y)
	    {
		    // Edges count as inside: a rectangle from 0 to 10 contains x = 10.
		    if ((left <= x && x <= right) 
            && (top <= y && y <= bottom))
			{
				return true;
			}

		    return false;
	    }
    }

    public class UserInterfaceBridge : UserInterfaceBase
    {
        public delegate void MessageBridge(UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2);

        UserInterfaceBridge.MessageBridge messageBridge = null;

        public UserInterfaceBridge(UserInterfaceBridge.MessageBridge messageBridge)
        {
            this.messageBridge = messageBridge;
        }

        public override void Update()
        {

        }

        public override void Draw()
        {

        }

        public override void Message(UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2)
        {
            // The base call applies Active messages to the bridge's own status, whichever element
            // sent them, before the delegate runs.
            base.Message(message, userinterface, param1, param2);

            if (messageBridge != null)
            {
                messageBridge(message, userinterface, param1, param2);
            }
        }
    }
}

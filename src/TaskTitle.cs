/*
 * Runs the title screen, which swaps among the title menu, the enemy selection and the instruction
 * pages. One UserInterfaceBridge owns all of them and feeds their button messages into Message.
 * Update advances whichever set is current and reads input only in the Menu state. In Message, a
 * button's param1 0 enters Control and other values carry out the command; start or an enemy
 * button sets the battle task's enemy and enters Exit. In Exit, Update names the battle task as
 * the next task and returns ExitTask once.
 */
using System;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;


using Sce.PlayStation.Core.Environment;

namespace VelvaDex
{
    public class TaskTitle : TaskBase
    {
        enum Status
        {
            None,
            Menu,
            Control,
            Exit,
        };

                      
        /////////////////////////////////////////////////////////////////////////////
        // 初期化

        public void Start()
        {
            gameCore.pointer.SetClip(0, 0, GameCore.virtualScreenWidth, GameCore.virtualScreenHeight);
                        
            messageBridge = Message;

            uiBridge = new UserInterfaceBridge(messageBridge);
            gameCore.uiTitle.SetOwner(uiBridge);
            gameCore.uiEnemySelect.SetOwner(uiBridge);
            // The instruction pages share the same bridge, so their buttons also arrive in
            // Message.
            for (int i = 0; i < gameCore.uiInstruction.Length; i++)
            {
                gameCore.uiInstruction[i].SetOwner(uiBridge);
            }

            // Each run starts on the title set in the Menu state.
            uiCurrent = gameCore.uiTitle;
            EnterMenu();

            //モジュールから抜ける為のフラグ
            isExit = false;

            //処理時間クリア
            gameCore.ClearProcessTime();
        }

        /////////////////////////////////////////////////////////////////////////////
        // 解放

        public void End()
        {
            messageBridge = null;
            uiBridge = null;
            // End detaches only the title and enemy-select sets from the bridge; the instruction
            // pages keep it as their owner.
            gameCore.uiTitle.SetOwner(null);
            gameCore.uiEnemySelect.SetOwner(null);
            
            System.GC.Collect();
        }

        /////////////////////////////////////////////////////////////////////////////
        // 更新

        public TaskReturnVal Update()
        {
            uiCurrent.Update();

            // Once ExitTask has been sent, Update returns None while the manager fades out, so the
            // switch to battle is requested only once.
            if (isExit)
            {
                return TaskReturnVal.None;
            }

            switch (status)
            {
                //メニューの表示
                case Status.Menu:
                    // Input is read only in the Menu state. In Control the current set keeps
                    // updating but takes no input until Message moves the state on.
                    uiCurrent.Control();
                    break;
                //メニューのコントロール
                case Status.Control:
                    break;
                //モジュールの移行
                case Status.Exit:
                    if (!isExit)
                    {
                        isExit = true;
                        // Message has already passed the chosen enemy to the battle task before
                        // entering Exit.
                        gameCore.taskManager.SetNextTask(gameCore.taskBattle);
                        return TaskReturnVal.ExitTask;
                    }
                    break;
            }

            return TaskReturnVal.None;
        }

        /////////////////////////////////////////////////////////////////////////////
        // 描画

        public void Render()
        {
            uiCurrent.Draw();

            // カーソルの表示
            gameCore.pointer.Draw();
            
            ///////////////////////////////////////////////////////////////////////////////
            // ディゾルブ描画

            if (gameCore.taskManager.GetStatus() != TaskManagerStatus.None)
            {
                float d = gameCore.taskManager.GetFadeParam();
                gameCore.effectColor2D.Begin();
                gameCore.effectColor2D.Render
                (
                    0f, 0f, GameCore.virtualScreenWidth, GameCore.virtualScreenHeight,
                    0f, 0f, 0f, d,
                    0f, 0f, 0f, d,
                    0f, 0f, 0f, d,
                    0f, 0f, 0f, d
                );               
                gameCore.effectColor2D.End();
            }
        }

        
        /// <summary>
        /// Besides setting the Menu state, rebuilds the enemy list. Buttons are shown in order up
        /// to and including the first enemy whose stored damage is below its damageLimit, and all
        /// later ones are hidden. If enemy 0 has reached its limit and enemy 1 has not, enemy0 and
        /// enemy1 show and the rest hide.
        /// </summary>
        void EnterMenu()
        {
            status = Status.Menu;
            
            bool unlocked = true;
            
            UserInterfaceButton button;
            for (int i = 0; i < gameCore.battleState.Length; i++)
            {
                button = (UserInterfaceButton)gameCore.uiEnemySelect.GetUserInterface("enemy" + i);
                if (unlocked)
                {
                    button.SetStatus(UserInterfaceStatus.Show);
                    if (gameCore.battleState[i].damage < gameCore.enemyData[i].damageLimit)
                    {
                        unlocked = false;
                    }
                }
                else
                {
                    button.SetStatus(UserInterfaceStatus.None);
                }
            }
        }

        void EnterControl()
        {
            status = Status.Control;
        }

        void EnterExit()
        {
            status = Status.Exit;
        }


        /// <summary>
        /// Every button reacts in two steps: param1 0 only enters Control, and any other value
        /// carries out the command. pagenext is the exception and acts on 0 alone.
        /// </summary>
        void Message(UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2)
        {
            //ゲームコアへのアクセスを簡素化
            GameCore gameCore = GameCore.GetInstance();

            string name = userinterface.name;

            //ボタン
            if (message == UserInterfaceMessage.Command)
            {
                if (name == "start")
                {
                    if (param1 == 0)
                    {
                        EnterControl();
                    }
                    else
                    {
                        //ゲームステートの初期化
                        foreach (BattleState battleState in gameCore.battleState)
                        {
                            // Start resets every enemy's battle state and saves it before the
                            // first battle against enemy 0.
                            battleState.SendEvent(BattleState.Event.Initialize, 0, 0);
                        }
                        gameCore.WriteBattleState();
                        gameCore.taskBattle.SetEnemyNo(0);
                        EnterExit();
                    }
                }
                else if (name == "continue")
                {
                    if (param1 == 0)
                    {
                        EnterControl();
                    }
                    else
                    {
                        uiCurrent = gameCore.uiEnemySelect;
                        EnterMenu();
                    }
                }
                else if (name == "instruction")
                {
                    if (param1 == 0)
                    {
                        EnterControl();
                    }
                    else
                    {
                        instructionPage = 0;
                        uiCurrent = gameCore.uiInstruction[instructionPage];
                        EnterMenu();
                    }
                }
                else if (name == "back")
                {
                    if (param1 == 0)
                    {
                        EnterControl();
                    }
                    else
                    {
                        uiCurrent = gameCore.uiTitle;
                        EnterMenu();
                    }
                }
                else if (name.Substring(0, 5) == "enemy")
                {
                    if (param1 == 0)
                    {
                        EnterControl();
                    }
                    else
                    {
                        // Enemy buttons are named enemy plus their index, so enemy2 selects battle
                        // state 2.
                        int enemyNo = int.Parse(name.Substring(5));
                        gameCore.taskBattle.SetEnemyNo(enemyNo);
                        EnterExit();
                    }
                }
                else if (name == "pagenext")
                {
                    if (param1 == 0)
                    {
                        // After the page at index 3 it returns to the title. The page counter is
                        // reset to 0 only when instruction is chosen.
                        if (instructionPage == 3)
                        {
                            uiCurrent = gameCore.uiTitle;
                        }
                        else
                        {
                            instructionPage = instructionPage + 1;
                            uiCurrent = gameCore.uiInstruction[instructionPage];
                        }
                    }
                }
            }
        }

        // 遷移フラグ
        private bool isExit = false;

        private Status status = Status.None;

        //ゲームコアへのアクセスを簡素化
        private GameCore gameCore = GameCore.GetInstance();

        //ユーザーインターフェースブリッジ
        UserInterfaceBridge.MessageBridge messageBridge = null;
        UserInterfaceBridge uiBridge = null;

        //説明ページ
        int instructionPage = 0;
        

        //現在のユーザーインターフェース
        UserInterfaceSet uiCurrent = null;
    }
}

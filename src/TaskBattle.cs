/*
 * Runs one battle against the enemy that enemyNo selects, as a task that TaskManager drives
 * through Start, Update, Render and End. Start loads the models and music, fills a pool of 128
 * reusable Action objects, and hooks the battle UI to Message through a UserInterfaceBridge.
 * Button presses and the auto-attack timer take actions from the pool and queue them in listAction
 * with a delay. Update counts them down, and when one fires, OnAction sends damage to the shared
 * battle state, spawns effects and starts the enemy shake that Render draws. Update also starts a
 * background save every minute, and End saves once more under the same lock on gameCore. Set
 * enemyNo through SetEnemyNo before Start, because Start picks the enemy model and the saved
 * damage by it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Environment;

using Sce.PlayStation.HighLevel.Model;

namespace VelvaDex
{
    public class TaskBattle : TaskBase
    {
        /////////////////////////////////////////////////////////////////////////////
        // 初期化

        public void Start()
        {
            // Limits the pointer to the full virtual screen, which is the same area the fade quad
            // in Render covers.
            gameCore.pointer.SetClip(0, 0, GameCore.virtualScreenWidth, GameCore.virtualScreenHeight);
             
            modelBackground = gameCore.assetModel.GetAsset("background.mdx");
            // Model files are numbered from 1 while enemyNo counts from 0, so enemy 0 loads
            // enemy1.mdx.
            modelEnemy = gameCore.assetModel.GetAsset("enemy" + (enemyNo + 1) + ".mdx");

            enemyDamage = false;
            enemyDamageFrameCnt = 0;

            messageBridge = Message;
            // The bridge becomes the owner of the battle UI further down, so every message the UI
            // sends reaches Message through messageBridge.
            uiBridge = new UserInterfaceBridge(messageBridge);

            // The same instance (gameCore.taskBattle) is started again for each battle and its
            // fields keep their values between runs, so each per-battle flag and counter is reset
            // here.
            taskTerminate = false;

            imageMotion = new ImageMotion();
            soundManager = new SoundManager();
            music = new Music();
            
            //ダメージ
            totalDamage = new Number();
            totalDamage.Initialize();
            // Seeds the counter with the damage already stored for this enemy, so the total
            // carries on from earlier battles.
            totalDamage.Set(gameCore.battleState[enemyNo].damage);
            totalDamage.Flush();
            
            // Converting the method group once keeps a single delegate for the whole battle
            // instead of allocating a new one for every Action.Update call.
            onAction = OnAction;

            //攻撃キャッシュ
            listActionCache = new List<Action>();
            // The pool size caps pending attacks. Attack and _SpecialAttack take only from this
            // cache and drop the attack when it is empty, and Update returns finished actions
            // here, so at most 128 actions can wait at once.
            for (int i = 0; i < 128; i++)
            {
                listActionCache.Add(new Action());
            }
            listActionRemove = new List<Action>();
            listAction = new List<Action>();         
            // Frame counter for the auto-attack timer; the auto-attack level itself lives in
            // battleState.autoAttack.
            autoAttack = 0;
           
            //ユーザーインターフェイス
            gameCore.uiBattle.SetOwner(uiBridge);

            //カメラ
            gameCore.cameraMotion.SetState(0, 0f);
            // Update raises this by one per frame up to cameraMotionFrame, moving the camera state
            // ratio from 0 to 1.
            cameraMotionFrameCnt = 0;

            //グローバルゲームオブジェクト
            gameCore.gameObjectSet.Initialize();

            //音楽スタート
            music.Create(enemyNo);
            music.Play();

            //オートセーブ
            autoSave = System.Environment.TickCount;

            //遷移フラグ
            isExit = false;
                    
            //処理時間クリア
            gameCore.ClearProcessTime();
        }

        /////////////////////////////////////////////////////////////////////////////
        // 解放

        public void End()
        {            
            music.Stop();
            music.Dispose();

            //オートセーブ
            lock (gameCore)
            {
                // Uses the same lock as the minute-interval save thread, so this final write waits
                // for an autosave that is still running instead of overlapping it.
                gameCore.WriteBattleState();
            }

            //参照解除
            messageBridge = null;
            uiBridge = null;
            imageMotion = null;
            soundManager = null;
            music = null;
            onAction = null;
            listActionCache = null;
            listActionRemove = null;
            listAction = null;

            System.GC.Collect();
        }

        /////////////////////////////////////////////////////////////////////////////
        // 更新

        public TaskReturnVal Update()
        {
            //オートセーブスレッド
            int tick = System.Environment.TickCount;
            // TickCount is in milliseconds, so 60000 is one minute. The int subtraction wraps
            // along with TickCount, so the interval stays correct across its overflow.
            if (tick - autoSave >= 60000)
            {
                // The save runs on a worker thread. It takes the lock GameCore holds while updating,
                // so it waits for the frame and any earlier save, and a slow write holds up only
                // the next update.
                Thread thread = new Thread(() =>
                {
                    lock (gameCore)
                    {
                        gameCore.WriteBattleState();
                    }
                });
                thread.Start();
                // The timer restarts when the thread is launched, not when the write ends, so
                // saves are spaced a minute apart by their start time.
                autoSave = tick;
            }

            gameCore.uiBattle.Update();
            imageMotion.Update();

            totalDamage.Update();

            //タイトルに戻る
            if (isExit)
            {
                // After ExitTask has been returned, the manager fades out while this task keeps
                // getting Update calls. Only the interface, UI animation, damage counter and
                // autosave keep running; no input, action, camera or auto-attack is processed.
                UpdateInterface();

                return TaskReturnVal.None;
            }
            else if (taskTerminate && !isExit)
            {
                // taskTerminate is set by the return button in Message, and isExit makes sure
                // ExitTask is reported only once. The next task is set before returning because
                // the manager switches to taskNext when the fade-out ends.
                isExit = true;
                taskTerminate = false;

                gameCore.taskManager.SetNextTask(gameCore.taskTitle);
                return TaskReturnVal.ExitTask;
            }

            //カメラ
            float cameraMotionRatio = (float)cameraMotionFrameCnt / (float)cameraMotionFrame;
            // At 150 of the 300 frames the ratio is 0.5. The counter stops at cameraMotionFrame,
            // so the ratio holds at 1 afterwards.
            gameCore.cameraMotion.SetState(0, cameraMotionRatio);

            if (cameraMotionFrameCnt < cameraMotionFrame)
            {
                cameraMotionFrameCnt++;
            }
            
            //自動攻撃
            int a = gameCore.battleState[enemyNo].autoAttack;
            // Level 0 means no auto-attack.
            if (a > 0)
            {
                // Higher levels shorten the interval, because the counter must exceed f. Level 1
                // gives f = 177 and an attack every 178 frames; level 10 gives f = 15 and an
                // attack every 16 frames. Unlike the attack button, this path sends no
                // AbilityPoint event.
                int f = 195 - a * 18;
                autoAttack++;
                if (autoAttack > f)
                {
                    autoAttack = 0;
                    Attack();
                }
            }
            

            //バトルステートの更新
            gameCore.battleState[enemyNo].Update();

            //インターフェースの更新
            UpdateInterface();
                        
            //UIのコントロール
            if (!imageMotion.IsMotion())
            {
                // Input is taken only while imageMotion has no motion running, which blocks
                // commands during the cut-ins that _SpecialAttack queues.
                gameCore.uiBattle.Control();
            }
            
            //アクションのアップデート
            foreach (Action action in listAction)
            {
                // Action.Update returns true in the frame its wait ran out and its effect fired
                // through onAction.
                if (action.Update(onAction))
                {
                    listActionRemove.Add(action);
                }
            }
            // Removal happens in a second loop because removing from listAction while its foreach
            // runs would throw. Finished actions go back to the cache for reuse.
            foreach (Action action in listActionRemove)
            {
                listActionCache.Add(action);
                listAction.Remove(action);
            }
            listActionRemove.Clear();
            
            //敵キャラクターのアップデート
            if (enemyDamage)
            {
                // The shake lasts enemyDamageFrame frames. Every new hit resets the counter to 0
                // in OnAction, which restarts the shake.
                enemyDamageFrameCnt++;
                if (enemyDamageFrameCnt == enemyDamageFrame)
                {
                    enemyDamage = false;
                }
            }

            //グローバルゲームオブジェクトの処理
            gameCore.gameObjectSet.gameObjectManager.Move(gameCore.gameObjectSet.listEffectDepthOff);
            // These two global effect lists are advanced here once per Update and drawn by Render.
            gameCore.gameObjectSet.gameObjectManager.Move(gameCore.gameObjectSet.listEffectText);
            
            //サウンドマネージャの処理
            soundManager.Update();
                                                
            return TaskReturnVal.None;
        }

        /////////////////////////////////////////////////////////////////////////////
        // 描画

        public void Render()
        {
            //ビュー変換
            Matrix4 projection;
            Matrix4 view;
            // The camera matrices are computed once per frame and shared by the 3D sprite effect
            // and the model shader below.
            gameCore.cameraMotion.CreateMatrix(out projection, out view);
            gameCore.effectSprite3D.projection = projection;
            gameCore.effectSprite3D.view = view;

            ///////////////////////////////////////////////////////////////////////////////
            // ３Ｄモード

            gameCore.graphics.Enable(EnableMode.Blend);
            gameCore.graphics.Enable(EnableMode.CullFace);
            gameCore.graphics.Enable(EnableMode.DepthTest);

            gameCore.graphics.Disable(EnableMode.Dither);
            gameCore.graphics.Disable(EnableMode.PolygonOffsetFill);
            gameCore.graphics.Disable(EnableMode.ScissorTest);
            gameCore.graphics.Disable(EnableMode.StencilTest);

            gameCore.graphics.SetCullFace(CullFaceMode.Back, CullFaceDirection.Ccw);
            gameCore.graphics.SetDepthFunc(DepthFuncMode.LEqual, true);
            // Standard alpha blending: the source times its alpha, plus the destination times one
            // minus that alpha.
            gameCore.graphics.SetBlendFunc(BlendFuncMode.Add, BlendFuncFactor.SrcAlpha, BlendFuncFactor.OneMinusSrcAlpha);


            ///////////////////////////////////////////////////////////////////////////////
            // ３Ｄモデル始め

            // モデルシェーダーにマトリックスをセット
            BasicParameters parameters = gameCore.effectConstant.Parameters;
            // Models are drawn unlit and untextured with this shader.
            parameters.Enable(BasicEnableMode.Lighting, false);
            parameters.Enable(BasicEnableMode.Texture, false);

            parameters.SetProjectionMatrix(ref projection);
            parameters.SetViewMatrix(ref view);
                   
            // 描画
            Matrix4 world = Matrix4.Identity;
            modelBackground.SetWorldMatrix(ref world);
            modelBackground.Update();
            
            //敵キャラクターの揺れ
            if (enemyDamage)
            {
                // The shake is horizontal only. fa switches every 5 frames over a cycle of 4, so
                // blocks 0 and 2 push right and blocks 1 and 3 push left, while the amplitude
                // falls linearly from 25 to 0 over enemyDamageFrame frames.
                float x = 25.0f;
                int fa = enemyDamageFrameCnt / 5 % 4;
                
                float rx;
                float r = 1.0f - ((float)enemyDamageFrameCnt / (float)enemyDamageFrame);
                if (fa == 0 || fa == 2)
                {
                    rx = x * r;
                }
                else
                {
                    rx = -x * r;
                }

                // Within each 5-frame block the offset eases out with 1 - cos(t * 90°). For
                // counter 12, fa = 2 gives rx = 25 * 0.8 = 20, and t = 0.4 gives 1 - cos 36° ≈
                // 0.19, so the enemy moves about 3.8 units right.
                r = ((float)(enemyDamageFrameCnt % 5)) / 5.0f;
                r = 1f - FMath.Cos(r * 90.0f * FMath.DegToRad);
                world = Matrix4.Translation(rx * r, 0f, 0f);
            }
            else
            {
                world = Matrix4.Identity;
            }
            
            modelEnemy.SetWorldMatrix(ref world);
            modelEnemy.Update(); 

            //背景
            modelBackground.Draw(gameCore.graphics, gameCore.effectConstant);
            //敵キャラクター
            modelEnemy.Draw(gameCore.graphics, gameCore.effectConstant);


            ///////////////////////////////////////////////////////////////////////////////
            // ３Ｄグローバル
            gameCore.gameObjectSet.gameObjectManager.Draw(gameCore.gameObjectSet.listEffectDepthOff);
            gameCore.gameObjectSet.gameObjectManager.Draw(gameCore.gameObjectSet.listEffectText);



            ///////////////////////////////////////////////////////////////////////////////
            // ２Ｄモード
 
            // ユーザーインターフェイスの描画
            gameCore.uiBattle.Draw();
            
            //イメージモーション
            imageMotion.Draw();

            // カーソルの表示
            gameCore.pointer.Draw();
            

            ///////////////////////////////////////////////////////////////////////////////
            // ディゾルブ描画

            if (gameCore.taskManager.GetStatus() != TaskManagerStatus.None)
            {
                // d is 0 when no fade runs, rises toward 1 during a fade-out and falls during a
                // fade-in. This full-screen black quad is drawn after everything else, so it
                // darkens the whole frame.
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
        /// Only stores the index. It takes effect at the next Start, and every later lookup in
        /// battleState and enemyData uses it.
        /// </summary>
        public void SetEnemyNo(int enemyNo)
        {
            this.enemyNo = enemyNo;
        }
        

        /// <summary>
        /// Rebuilds visibility, enabled states and captions from the battle state on every call.
        /// Because it runs each Update, the UI follows changes made by events without a separate
        /// refresh.
        /// </summary>
        private void UpdateInterface()
        {
            UserInterfaceButton button;
            UserInterfaceText text;

            BattleState battleState = gameCore.battleState[enemyNo];

            //仲間表示
            for (int i = 0; i < 3; i++)
            {
                button = (UserInterfaceButton)gameCore.uiBattle.GetUserInterface("symbol" + i);
                // battleJoin 0 shows symbol0 only; battleJoin 2 shows all three symbols.
                if (i <= battleState.battleJoin)
                {
                    button.SetStatus(UserInterfaceStatus.Show);
                }
                else
                {
                    button.SetStatus(UserInterfaceStatus.None);
                }
            }

            //ボタン有効・無効
            int[] decAp = new int[] { 50, 100, 150, 250 };

            // Each command button needs the ability-point cost that Message spends for it (50,
            // 100, 150 and 250, as in decAp). The first three also need a level still below its
            // cap: autoAttack under 10, power under 50 and battleJoin under 2.
            button = (UserInterfaceButton)gameCore.uiBattle.GetUserInterface("command0");
            if (battleState.abilityPoint >= decAp[0] && battleState.autoAttack < 10)
            {
                button.SetEnable(true);
            }
            else
            {
                button.SetEnable(false);
            }
            
            button = (UserInterfaceButton)gameCore.uiBattle.GetUserInterface("command1");
            if (battleState.abilityPoint >= decAp[1] && battleState.power < 50)
            {
                button.SetEnable(true);
            }
            else
            {
                button.SetEnable(false);
            }
            
            button = (UserInterfaceButton)gameCore.uiBattle.GetUserInterface("command2");
            if (battleState.abilityPoint >= decAp[2] && battleState.battleJoin < 2)
            {
                button.SetEnable(true);
            }
            else
            {
                button.SetEnable(false);
            }

            button = (UserInterfaceButton)gameCore.uiBattle.GetUserInterface("command3");
            if (battleState.abilityPoint >= decAp[3])
            {
                button.SetEnable(true);
            }
            else
            {
                button.SetEnable(false);
            }
            

            //キャプション変更
            text = (UserInterfaceText)gameCore.uiBattle.GetUserInterface("status0");
            text.SetCaption(" : " + battleState.abilityPoint.ToString());

            text = (UserInterfaceText)gameCore.uiBattle.GetUserInterface("status1");
            // Levels are stored from 0 and shown from 1, so a stored 0 reads as " : 1".
            text.SetCaption(" : " + (battleState.autoAttack + 1).ToString());

            text = (UserInterfaceText)gameCore.uiBattle.GetUserInterface("status2");
            text.SetCaption(" : " + (battleState.power + 1).ToString());

            text = (UserInterfaceText)gameCore.uiBattle.GetUserInterface("damage0");
            text.SetCaption("TOTAL DAMAGE : " + totalDamage.GetDisp().ToString());

            text = (UserInterfaceText)gameCore.uiBattle.GetUserInterface("enemyname");
            text.SetCaption(gameCore.enemyData[enemyNo].name);
        }

        /// <summary>
        /// Runs when a queued Action's wait reaches zero. The damage goes to the battle state as an
        /// Attack event, and each hit restarts the enemy shake.
        /// </summary>
        private void OnAction(Action.Type type, int param)
        {
            BattleState battleState = gameCore.battleState[enemyNo];

            int damage;
            int damageRand;
            
            switch (type)
            {
                case Action.Type.NormalAttack:
                
                    // Random.Next excludes its upper bound, so at power 0 the base is 50 and a hit
                    // deals 50 to 99, and at power 2 it deals 150 to 199. The damage number is
                    // placed at a random offset of -50 to 49 on each axis from (480, 272).
                    damage = (battleState.power + 1) * 50;
                    damageRand = gameCore.random.Next(damage, damage + 50);
                    
                    //ダメージをバトルステートへ送る
                    gameCore.battleState[enemyNo].SendEvent(BattleState.Event.Attack, damageRand, 0);
                   
                    //エフェクト
                    GameObjectEffectLibrary.PublishEffect_Attack(new Vector3(0.0f, 90.0f, -5.0f), 0);

                    //テキスト
                    GameObjectEffectLibrary.PublishEffect_Text(new Vector3(gameCore.random.Next(-50, 50) + 480.0f, gameCore.random.Next(-50, 50) + 272.0f, 0.0f), damageRand.ToString());

                    //全体ダメージ
                    totalDamage.Set(battleState.damage);
                    
                    //被ダメージ
                    enemyDamage = true;
                    enemyDamageFrameCnt = 0;

                    break;
                
                case Action.Type.SpecialAttack:

                    // Special hits are 100 times the normal base: power 0 deals 5000 to 5499, and
                    // power 1 deals 10000 to 10499.
                    damage = (battleState.power + 1) * 5000;
                    damageRand = gameCore.random.Next(damage, damage + 500);
                
                    //ダメージをバトルステートへ送る
                    gameCore.battleState[enemyNo].SendEvent(BattleState.Event.Attack, damageRand, 0);

                    //全体ダメージ
                    totalDamage.Set(battleState.damage);

                    //被ダメージ
                    enemyDamage = true;
                    enemyDamageFrameCnt = 0;

                    //エフェクト
                    switch (param)
                    {
                        // param is the member id from _SpecialAttack. Any value other than 0 to 2
                        // still deals damage but publishes no special effect.
                        case 0: GameObjectEffectLibrary.PublishEffect_SpecialAttack_00(new Vector3(0.0f, 90.0f, -5.0f), 0); break;
                        case 1: GameObjectEffectLibrary.PublishEffect_SpecialAttack_01(new Vector3(0.0f, 90.0f, -5.0f), 0); break;
                        case 2: GameObjectEffectLibrary.PublishEffect_SpecialAttack_02(new Vector3(0.0f, 90.0f, -5.0f), 0); break;
                    }

                    //テキスト
                    GameObjectEffectLibrary.PublishEffect_Text(new Vector3(gameCore.random.Next(-50, 50) + 480.0f, gameCore.random.Next(-50, 50) + 272.0f, 0.0f), damageRand.ToString());

                    break;
            }
        }

        /// <summary>
        /// Handles Command messages from the battle UI by element name. For command0 to command3,
        /// param1 0 spends that button's ability-point cost and plays the command sound, and param1
        /// 1 applies the upgrade or the special attack. Spending and applying are separate events,
        /// and the enabled checks in UpdateInterface gate the button.
        /// </summary>
        private void Message(UserInterfaceMessage message, UserInterfaceBase userinterface, int param1, int param2)
        {
            string name = userinterface.name;
            bool seFlag = false;

            //ボタン
            if (message == UserInterfaceMessage.Command)
            {
                if (name == "return")
                {
                    // Only param1 0 ends the battle; the flag is read on the next Update.
                    if (param1 == 0)
                    {       
                        taskTerminate = true;
                    }
                }
                else if (name == "attack")
                {
                    // The attack branch does not look at param1, so every Command message from it
                    // queues a full combo and sends AbilityPoint.
                    Attack();
                    //アビリティポイント付加
                    gameCore.battleState[enemyNo].SendEvent(BattleState.Event.AbilityPoint, 0, 0);
                }
                else if (name == "command0")
                {
                    if (param1 == 0)
                    {
                        gameCore.battleState[enemyNo].SendEvent(BattleState.Event.UseAvilityPoint, 50, 0);
                        seFlag = true;
                    }
                    else if (param1 == 1)
                    {
                        gameCore.battleState[enemyNo].SendEvent(BattleState.Event.AutoAttack, 0, 0);
                    }
                }
                else if (name == "command1")
                {
                    if (param1 == 0)
                    {
                        gameCore.battleState[enemyNo].SendEvent(BattleState.Event.UseAvilityPoint, 100, 0);
                        seFlag = true;
                    }
                    else if (param1 == 1)
                    {
                        gameCore.battleState[enemyNo].SendEvent(BattleState.Event.Power, 0, 0);
                    }
                }
                else if (name == "command2")
                {
                    if (param1 == 0)
                    {
                        gameCore.battleState[enemyNo].SendEvent(BattleState.Event.UseAvilityPoint, 150, 0);
                        seFlag = true;
                    }
                    else if (param1 == 1)
                    {
                        gameCore.battleState[enemyNo].SendEvent(BattleState.Event.BattleJoin, 0, 0);
                    }
                }
                else if (name == "command3")
                {
                    if (param1 == 0)
                    {
                        gameCore.battleState[enemyNo].SendEvent(BattleState.Event.UseAvilityPoint, 250, 0);
                        seFlag = true;
                    }
                    else if (param1 == 1)
                    {
                        SpecialAttack();
                    }
                }

                if (seFlag)
                {
                    // One sound plays per spend; the applying message plays none here.
                    soundManager.Request("command", 0);
                }
            }        
        }

        /// <summary>
        /// Queues one normal hit per combo step. Combo 2 with battleJoin 1 gives 3 * 2 = 6 hits
        /// with waits of 0, 10, ... 50 frames. Each hit sound is requested with the same delay, so
        /// it lands with its damage.
        /// </summary>
        private void Attack()
        {
                BattleState battleState = gameCore.battleState[enemyNo];
                int combo = (battleState.combo + 1) * (battleState.battleJoin + 1);
                for (int i = 0; i < combo; i++)
                {
                    // When the pool runs out, the remaining hits of this combo are dropped without
                    // notice.
                    if (listActionCache.Count > 0)
                    {
                    Action action = listActionCache[0];
                    //アクション作成
                    action.Initialize(Action.Type.NormalAttack, i * 10, 0);
                    //アクションリストへ追加
                    listAction.Add(action);
                    //アクションキャッシュが使われたことを知らせる
                    listActionCache.Remove(action);

                    //効果音
                    soundManager.Request("attackhit", i * 10);
                    }
                }

        }

        /// <summary>
        /// Queues one special per party member (battleJoin + 1), started 100 frames apart. The
        /// member index picks the cut-in, effect and sound.
        /// </summary>
        private void SpecialAttack()
        {
            BattleState battleState = gameCore.battleState[enemyNo];
            int combo = battleState.battleJoin + 1;
            for (int i = 0; i < combo; i++)
            {
                _SpecialAttack(i, i * 100);
            }
        }

        /// <summary>
        /// The damage action waits frameOffset + 60 frames, and the ability sound is requested with
        /// the same delay, so both land together. The attack sound starts with the cut-in at
        /// frameOffset.
        /// </summary>
        private void _SpecialAttack(int id, int frameOffset)
        {
            // The check comes first, so an empty pool cancels this member's special entirely,
            // cut-in and sounds included.
            if (listActionCache.Count == 0)
            {
                return;
            }

            Action action = listActionCache[0];
            //アクション作成
            action.Initialize(Action.Type.SpecialAttack, frameOffset + 60, id);
            //アクションリストへ追加
            listAction.Add(action);
            //アクションキャッシュが使われたことを知らせる
            listActionCache.Remove(action);

            
            float x;
            float y;
            
            //カットイン
            x = 960;
            y = 544;
            imageMotion.SetTrack(960.0f, 0.0f, 1920.0f + x, 544.0f + y, 0.0f, 0.0f, 960.0f, 544.0f, 0.0f, 0.0f, 1024.0f, 512.0f, 0.0f, 0.0f, 1024.0f, 512.0f, ImageMotion.Curve.Linear, frameOffset, 30, false, false, "cutin_" + id);
            imageMotion.SetTrack(0.0f, 0.0f, 960.0f, 544.0f, 0.0f, 0.0f, 960.0f, 544.0f, 0.0f, 0.0f, 1024.0f, 512.0f, 0.0f, 0.0f, 1024.0f, 512.0f, ImageMotion.Curve.Linear, frameOffset + 30, 60, true, false, "cutin_" + id);
            
            x = 720;
            y = 408;
            imageMotion.SetTrack(0.0f, 0.0f, 960.0f, 544.0f, -x, -y, 960f + x, 544f + y, 0.0f, 0.0f, 1024.0f, 512.0f, 0.0f, 0.0f, 1024.0f, 512.0f, ImageMotion.Curve.Sin, frameOffset + 30, 60, true, false, "cutin_" + id);

            //効果音
            soundManager.Request("attack", frameOffset);
            soundManager.Request("ability" + id, frameOffset + 60);
        }


        //遷移フラグ
        private bool isExit = false;

        //ゲームコアへのアクセスを簡素化
        private GameCore gameCore = GameCore.GetInstance();

        //背景・敵モデル
        private BasicModel modelBackground = null;
        private BasicModel modelEnemy = null;

        //敵キャラクターの被ダメージ
        bool enemyDamage = false;
        /// <summary>
        /// Length of the hit shake in frames; Render divides by it to fade the amplitude.
        /// </summary>
        int enemyDamageFrame = 60;
        int enemyDamageFrameCnt = 0;

        //カメラ
        private int cameraMotionFrame = 300;
        private int cameraMotionFrameCnt = 0;
        
        //バトル対象エネミー
        int enemyNo = 0;
        
        //ユーザーインターフェースブリッジ
        UserInterfaceBridge.MessageBridge messageBridge = null;
        UserInterfaceBridge uiBridge = null;

        //このモジュール専用の終了フラグ
        bool taskTerminate = false;

        //イメージモーション
        ImageMotion imageMotion = null;

        //サウンドマネージャ
        SoundManager soundManager = null;

        //音楽
        Music music = null;

        //攻撃キャッシュ
        Action.OnAction onAction = null;
        /// <summary>
        /// Every Action sits in either listActionCache or listAction. listActionRemove holds
        /// finished ones only inside Update, until they move back to the cache.
        /// </summary>
        List<Action> listActionCache = null;
        List<Action> listActionRemove = null;
        List<Action> listAction = null;
        
        //自動攻撃
        int autoAttack = 0;

        //オートセーブ
        int autoSave = 0;

        //ダメージ表示
        private Number totalDamage;

        //アクション
        private class Action
        {
            /// <summary>
            /// A pooled, delayed attack. Initialize reuses the object for a new type, wait and
            /// param, and Update counts the wait down before firing.
            /// </summary>
            public delegate void OnAction(Action.Type type, int param);

            public enum Type
            {
                None,
                NormalAttack,
                SpecialAttack,
            }

            public void Initialize(Action.Type type, int wait, int param)
            {
                this.type = type;
                this.wait = wait;
                this.param = param;
            }

            /// <summary>
            /// wait counts down by one per call, so wait 10 fires on the 11th call and wait 0 on
            /// the first. After firing, it returns true and fires again on every later call, so the
            /// caller must stop updating it, as TaskBattle.Update does by moving it to the cache.
            /// </summary>
            public bool Update(Action.OnAction onAction)
            {
                bool done = false;
                if (wait > 0)
                {
                    wait--;
                }
                else
                {
                    onAction(type, param);
                    done = true;
                }
                return done;
            }

            private Action.Type type;
            private int wait;
            private int param;
        }
    }

}

/*
 * Loading-screen task that loads the asset groups over many updates and then hands control to the
 * title task. Update runs one load step per call: textures first, then models, sounds and
 * background music, with each group started only after the previous one reports complete. It waits
 * while the task manager's status is not None, such as during a fade. Once everything is loaded,
 * it builds the UI sets from XML files, queues the title task and returns ExitTask. Render draws a
 * white screen, a progress bar, a caption and any fade overlay.
 */
using System;
using Sce.PlayStation.Core;

namespace VelvaDex
{
	public class TaskAssetCreate : TaskBase
	{
		/// <summary>
		/// 開始
		/// </summary>
		public void Start()
		{
			// Resets the exit flag so the task can run again after finishing.
			isExit = false;
		}

		/// <summary>
		/// 終わり
		/// </summary>
		public void End()
		{
			GC.Collect();
		}

		/// <summary>
		/// アップデート
		/// </summary>
		/// <returns>リターンバリュー</returns>
		public TaskReturnVal Update()
		{
			// After the hand-off, later calls do nothing while the task manager switches tasks.
			if( isExit )
			{
				return TaskReturnVal.None;
			}
			if( gameCore.taskManager.GetStatus() != TaskManagerStatus.None )
			{
				return TaskReturnVal.None;
			}

			bool finish = true;
			// The else-if chain advances exactly one group per call, so the groups are never
			// loaded in parallel.
			if( !gameCore.assetTexture2D.LoadComplete() )
			{
				gameCore.assetTexture2D.Load();
				finish = false;
			}
			else if( !gameCore.assetModel.LoadComplete() )
			{
				gameCore.assetModel.Load();
				finish = false;
			}
			else if( !gameCore.assetSound.LoadComplete() )
			{
				gameCore.assetSound.Load();
				finish = false;
			}
			else if( !gameCore.assetBgm.LoadComplete() )
			{
				gameCore.assetBgm.Load();
				finish = false;
			}

			gameCore.ClearProcessTime();

			if( !finish )
			{
				// まだ続けるので終わり
				return TaskReturnVal.None;
			}

			isExit = true;
			gameCore.uiTitle = new UserInterfaceSet( "/Application/resources/userinterface/title.xml" );
			gameCore.uiEnemySelect = new UserInterfaceSet( "/Application/resources/userinterface/enemyselect.xml" );
			gameCore.uiBattle = new UserInterfaceSet( "/Application/resources/userinterface/battle.xml" );
			for (int i = 0; i < gameCore.uiInstruction.Length; i++)
			{
				// One set is built for each slot of uiInstruction, read from instruction0.xml,
				// instruction1.xml and so on.
				gameCore.uiInstruction[i] = new UserInterfaceSet( "/Application/resources/userinterface/instruction"
					+ i + ".xml" );
			}
			gameCore.taskManager.SetNextTask( gameCore.taskTitle );
			return TaskReturnVal.ExitTask;
		}

		/// <summary>
		/// 描画
		/// </summary>
		public void Render()
		{
			// The average of the four groups: the bar fills the screen width once all is loaded.
			float ratio = 0.0f;
			ratio += gameCore.assetTexture2D.LoadProcess() * 1.0f;
			ratio += gameCore.assetModel.LoadProcess() * 1.0f;
			ratio += gameCore.assetSound.LoadProcess() * 1.0f;
			ratio += gameCore.assetBgm.LoadProcess() * 1.0f;
			ratio /= 4.0f;

			gameCore.effectColor2D.Begin();
			gameCore.effectColor2D.Render( 0.0f, 0.0f, GameCore.virtualScreenWidth, GameCore.virtualScreenHeight,
				+1.0f, +1.0f, +1.0f, +1.0f,
				+1.0f, +1.0f, +1.0f, +1.0f,
				+1.0f, +1.0f, +1.0f, +1.0f,
				+1.0f, +1.0f, +1.0f, +1.0f );
			// The bar is a 16-pixel strip along the bottom. For example, with textures and models
			// done and the other two groups at zero, ratio is 0.5 and the bar spans half the
			// screen width.
			gameCore.effectColor2D.Render( 0.0f, GameCore.virtualScreenHeight - 16.0f, ratio * GameCore.virtualScreenWidth, GameCore.virtualScreenHeight,
				+0.23529412f, +0.23529412f, +0.23529412f, +1.0f,
				+0.23529412f, +0.23529412f, +0.23529412f, +1.0f,
				+0.23529412f, +0.23529412f, +0.23529412f, +1.0f,
				+0.23529412f, +0.23529412f, +0.23529412f, +1.0f );
			gameCore.effectColor2D.End();

			gameCore.effectSprite2D.Begin();
			gameCore.fontDictionary.Render( 0.0f, 480.0f, "Now Loading" );
			gameCore.effectSprite2D.End();

			// フェードのレンダリング
			if( gameCore.taskManager.GetStatus() != TaskManagerStatus.None )
			{
				// The overlay alpha comes from the task manager, and the whole screen darkens
				// toward black as it nears 1.
				float a = gameCore.taskManager.GetFadeParam();
				gameCore.effectColor2D.Begin();
				gameCore.effectColor2D.Render( 0.0f, 0.0f, GameCore.virtualScreenWidth, GameCore.virtualScreenHeight,
					0.0f, 0.0f, 0.0f, a,
					0.0f, 0.0f, 0.0f, a,
					0.0f, 0.0f, 0.0f, a,
					0.0f, 0.0f, 0.0f, a );
				gameCore.effectColor2D.End();
			}
		}

		private bool isExit = false;
		private GameCore gameCore = GameCore.GetInstance();
	}
}

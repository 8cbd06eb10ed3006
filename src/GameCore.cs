/*
 * Holds the single shared game state: graphics context, input, shader effects, asset managers,
 * fonts, enemy data and the task manager that drives the scenes. Initialize must run once before
 * Update or Render, since it creates every object the other methods use, and Terminate releases
 * them. Update runs a fixed 16 ms step as many times as the elapsed time calls for, while Render
 * draws once through the task manager. Battle progress per enemy lives in battleState and moves to
 * and from storage in fixed 16-slot blocks.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.Model;

namespace VelvaDex
{
	public class GameCore
	{
		/// <summary>
		/// Game logic works in a 960 by 544 virtual space that is scaled into viewport.
		/// </summary>
		public const int					virtualScreenWidth	= 960;
		public const int					virtualScreenHeight	= 544;
		/// <summary>
		/// Length of one update step in milliseconds, compared against differences of
		/// Environment.TickCount.
		/// </summary>
		private const int					tickPerFrame		= 16;
		
		public GraphicsContext				graphics;
		public Sce.PlayStation.Core.Imaging.ImageRect viewport;
		public GamePadData					gamePadData;
		public List<TouchData>				touchDataList;
		private int							tickBefore			= 0;
		private int							tickCurrent			= 0;
		public Pointer						pointer				= new Pointer();
	
		public Random						random				= null;
		public EffectColor2D				effectColor2D		= null;
		public EffectSprite2D				effectSprite2D		= null;
		public EffectSprite3D				effectSprite3D		= null;
		public BasicProgram					effectConstant		= null;
		public AssetTexture2D				assetTexture2D		= null;
		public AssetModel					assetModel			= null;
		public AssetSound					assetSound			= null;
		public AssetBgm						assetBgm			= null;
		public UserInterfaceSet				uiTitle				= null;
		public UserInterfaceSet				uiEnemySelect		= null;
		public UserInterfaceSet				uiBattle			= null;
		public UserInterfaceSet[]			uiInstruction		= new UserInterfaceSet[4];
		public CameraMotion					cameraMotion		= null;
		public EnemyData[]					enemyData			= null;
		public BattleState[]				battleState			= null;
		public TaskAssetCreate				taskAssetCreate		= null;
		public TaskTitle					taskTitle			= null;
		public TaskBattle					taskBattle			= null;
		public TaskManager					taskManager			= null;
		public FontDictionary				fontDictionary		= null;
		public FontDictionary				fontDictionaryUi	= null;
		public Dictionary<string, FontDictionary>	fontSet		= null;
		public GameObjectSet 				gameObjectSet		= null;
		public Storage						storage				= null;
		
		// シングルトンにする為、コンストラクタをprivateにする
		//
		private GameCore()
		{
		}
		
		//
		// 初期化
		//
		public void Initialize(GraphicsContext graphics)
		{
			this.graphics = graphics;
		
			viewport.Width	= graphics.Screen.Rectangle.Width;
			// Fits the virtual aspect ratio to the screen width first, leaving bars above and
			// below; a 960x544 screen gets the full screen with no offset.
			viewport.Height	= (graphics.Screen.Rectangle.Width * virtualScreenHeight) / virtualScreenWidth;
			viewport.X = 0;
			viewport.Y = (graphics.Screen.Rectangle.Height - viewport.Height) / 2;
			// When the width-fitted height is too tall, fit by height instead: on an 854x480
			// screen the first pass gives height 483, so this branch gives width 847, height 480
			// and X offset 3.
			if ( viewport.Height > graphics.Screen.Rectangle.Height )
			{
				viewport.Width	= (graphics.Screen.Rectangle.Height * virtualScreenWidth) / virtualScreenHeight;
				viewport.Height	= graphics.Screen.Rectangle.Height;
				viewport.X = (graphics.Screen.Rectangle.Width - viewport.Width) / 2;
				viewport.Y = 0;
			}
			
			random = new Random();
			
			effectColor2D		= new EffectColor2D();
			effectSprite2D		= new EffectSprite2D();
			effectSprite3D		= new EffectSprite3D();
			effectConstant		= new BasicProgram("/Application/shaders/EffectConstant.cgx",null);
			assetTexture2D		= new AssetTexture2D();
			assetModel			= new AssetModel();
			assetSound			= new AssetSound();
			assetBgm			= new AssetBgm();
			
			cameraMotion		= new CameraMotion("/Application/resources/scene/background.xml");

			// battleState gets one entry per enemy record, so it must follow loading the enemy
			// file and come before ReadBattleState.
			enemyData = EnemyData.Create("/Application/resources/gamedata/enemy.xml");
			battleState = new BattleState[enemyData.Length];
			for ( int i=0;i<enemyData.Length;i++ )
			{
				battleState[i] = new BattleState();
			}
			
			assetTexture2D.Initialize();
			assetModel.Initialize();
			assetSound.Initialize();
			assetBgm.Initialize();
			
			effectColor2D.Initialize(graphics, "/Application/shaders/EffectColor2D.cgx");
			effectSprite2D.Initialize(graphics, "/Application/shaders/EffectSprite2D.cgx");
			effectSprite3D.Initialize(graphics, "/Application/shaders/EffectSprite3D.cgx");
			
			Texture2D texture	= null;
			// Each font gets one texture here, which its glyphs reach with textureId 0.
			texture				= new Texture2D("/Application/resources/font/font_00.png", false);
			fontDictionary		= new FontDictionary("/Application/resources/font/font.xml");
			fontDictionary.SetTexture(texture);
			texture				= new Texture2D("/Application/resources/font/font_ui_00.png", false);
			fontDictionaryUi	= new FontDictionary("/Application/resources/font/font_ui.xml");
			fontDictionaryUi.SetTexture(texture);
			
			fontSet = new Dictionary<string, FontDictionary>();
			fontSet.Add("default", fontDictionary);
			fontSet.Add("ui", fontDictionaryUi);
			
			taskAssetCreate	= new TaskAssetCreate();
			taskTitle		= new TaskTitle();
			taskBattle		= new TaskBattle();
			taskManager		= new TaskManager(taskAssetCreate, 30);
			gameObjectSet	= new GameObjectSet();
			// The size 8 * 16 matches eight of the 16-slot blocks that ReadBattleState and
			// WriteBattleState use per enemy.
			storage			= new Storage(8 * 16);
			
			ReadBattleState();
		}
		
		//
		// 終了
		//
		public void Terminate()
		{
			assetTexture2D.Terminate();
			assetModel.Terminate();
			assetSound.Terminate();
			assetBgm.Terminate();
			
			effectColor2D.Terminate();
			effectSprite2D.Terminate();
			effectSprite3D.Terminate();
			effectConstant.Dispose();
			
			gameObjectSet.Terminate();

			effectColor2D	= null;
			effectSprite2D	= null;
			effectSprite3D	= null;
			effectConstant	= null;
			
			assetTexture2D	= null;
			assetModel		= null;
			assetSound		= null;
			assetBgm		= null;
			
			taskManager		= null;
			taskAssetCreate	= null;
			taskTitle		= null;
			taskBattle		= null;
			gameObjectSet	= null;
			storage			= null;
		}
		
		//
		// 更新
		//
		public void Update()
		{
			// Catch-up loop: after a 50 ms gap GetProcessTime returns 3, so three steps run before
			// the next render.
			int processCount = GetProcessTime();
			for ( int i = 0; i < processCount; i++ )
			{
				// Timing restarts just before the last step, so the next measured interval covers
				// that step plus rendering and whatever the caller does between frames.
				if ( i == processCount - 1 )
				{
					ResetProcessTime();
				}
				_Update();
			}
		}
		
		//
		// 描画
		//
		public void Render()
		{
			taskManager.Render();
		}
		
		//
		// ビューポート設定
		//
		public void SetViewport(GraphicsContext graphics)
		{
			graphics.SetViewport(viewport);
		}
		
		//
		// ポインタ座標取得
		//
		public void GetPointer(float touchX, float touchY, out int pointerX, out int pointerY)
		{
			// Touch is a share of the whole screen, so it scales by screen size and then removes the
			// letterbox offset.
			pointerX = (int)((touchX + 0.5f) * (graphics.Screen.Rectangle.Width));
			// Example with an 854-wide screen, viewport X 3 and width 847: a centered touch (0)
			// gives 427, minus 3 is 424, and scaling gives 424 * 960 / 847 = 480.
			pointerY = (int)((touchY + 0.5f) * (graphics.Screen.Rectangle.Height));
			pointerX = pointerX - viewport.X;
			pointerY = pointerY - viewport.Y;
			if ( pointerX < 0 )
			{
				pointerX = 0;
			}
			if ( pointerX > (viewport.Width - 1) )
			{
				pointerX =  viewport.Width - 1;
			}
			if ( pointerY < 0 )
			{
				pointerY = 0;
			}
			if ( pointerY > (viewport.Height - 1) )
			{
				pointerY =  viewport.Height - 1;
			}
			// Clamping before scaling keeps the result inside the virtual screen even for touches
			// in the bars.
			pointerX = (pointerX * virtualScreenWidth) / viewport.Width;
			pointerY = (pointerY * virtualScreenHeight) / viewport.Height;
		}
		
		//
		// 戦闘状態読み込み
		//
		public void ReadBattleState()
		{
			storage.Read();
			for ( int i=0;i<battleState.Length;i++ )
			{
				// Each enemy owns a 16-slot block and uses its first seven slots in this fixed
				// order, so enemy 2's combo is slot 34; WriteBattleState must keep the same
				// layout.
				int p = i * 16;
				battleState[i].damage = storage.GetData(p++);
				battleState[i].power = storage.GetData(p++);
				battleState[i].combo = storage.GetData(p++);
				battleState[i].autoAttack = storage.GetData(p++);
				battleState[i].abilityPoint = storage.GetData(p++);
				battleState[i].battleJoin = storage.GetData(p++);
				battleState[i].battleJoinCount = storage.GetData(p++);
			}
		}
		
		//
		// 戦闘状態書き込み
		//
		public void WriteBattleState()
		{
			for ( int i=0;i<battleState.Length;i++ )
			{
				int p = i * 16;
				storage.SetData(p++, battleState[i].damage);
				storage.SetData(p++, battleState[i].power);
				storage.SetData(p++, battleState[i].combo);
				storage.SetData(p++, battleState[i].autoAttack);
				storage.SetData(p++, battleState[i].abilityPoint);
				storage.SetData(p++, battleState[i].battleJoin);
				storage.SetData(p++, battleState[i].battleJoinCount);
			}
			storage.Write();
		}
		
		//
		// 処理時間クリア
		//
		public void ClearProcessTime()
		{
			// Zeroing both ticks makes the next GetProcessTime restart timing and run one step, so
			// the gap since the last frame is not run as catch-up steps.
			tickBefore	= 0;
			tickCurrent	= 0;
		}
		
		//
		// 処理時間リセット
		//
		private void ResetProcessTime()
		{
			tickBefore	= Environment.TickCount;
			tickCurrent	= tickBefore;
		}
		
		//
		// 処理回数取得
		//
		private int GetProcessTime()
		{
			int processCount;
			// First call, or the first after ClearProcessTime: start timing now and run a single
			// step.
			if ( tickBefore == 0 && tickCurrent == 0 )
			{
				ResetProcessTime();
				processCount = 1;
			}
			else
			{
				tickBefore	= tickCurrent;
				tickCurrent	= Environment.TickCount;
				int tickDiff = tickCurrent - tickBefore;
				int tickWait = tickPerFrame - tickDiff;
				// A fast frame sleeps off the rest of its 16 ms (10 ms elapsed sleeps 6) and runs
				// one step; a slow frame runs one step per whole 16 ms, so 40 ms runs 2 and the
				// leftover 8 ms is dropped by the reset in Update.
				if ( tickDiff <= tickPerFrame )
				{
					if ( tickWait > 0 )
					{
						System.Threading.Thread.Sleep(tickWait);
					}
					processCount = 1;
				}
				else
				{
					processCount = tickDiff / tickPerFrame;
				}
			}
			return processCount;
		}
		
		//
		// 更新
		//
		private void _Update()
		{
			// Input is read again at the start of every step, before the task manager runs.
			gamePadData	= GamePad.GetData(0);
			touchDataList = Touch.GetData(0);
			pointer.Update();
			
			TaskManagerReturnVal ret;
			// The autosave thread takes the same lock, so it never reads a half-updated frame.
			lock ( this )
			{
				ret = taskManager.Update();
			}
			if ( ret == TaskManagerReturnVal.Exit )
			{
			}
		}
		
		//
		// インスタンスを返す
		//
		private static GameCore	singleton = new GameCore();
		/// <summary>
		/// The static instance exists once the type is first used, and the private constructor
		/// keeps it the only one, but its fields stay null until Initialize runs.
		/// </summary>
		public static GameCore GetInstance()
		{
			return singleton;
		}
	}
}

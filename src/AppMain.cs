using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;

namespace VelvaDex
{
	public class AppMain
	{
		private static GraphicsContext graphics;
		private static GameCore gameCore;

		public static void Main(string[] args)
		{
			Initialize();

			// The loop never exits, so Terminate is never reached from here; each pass pumps
			// system events, then updates and draws one frame.
			while (true) {
				SystemEvents.CheckEvents();

				Update();
				Render();
			}
		}

		public static void Initialize()
		{
			// Create a GraphicsContext (default)
			graphics = new GraphicsContext();
			
			// GameCore
			gameCore = GameCore.GetInstance();
			// GameCore is a shared instance and must get the context before any Update or Render
			// call.
			gameCore.Initialize(graphics);
		}
		
		public static void Terminate()
		{
			// Game
			gameCore.Terminate();

			// Clean up the usable GraphicsContext
			graphics = null;
			gameCore = null;
		}

		public static void Update()
		{
			gameCore.Update();
		}
		
		public static void Render()
		{
			// Set the viewport to cover the screen with GraphicsContext
			graphics.SetViewport(graphics.Screen.Rectangle);
			
			// Clear the color buffer
			graphics.SetClearColor(0.0f, 0.0f, 0.0f, 0.0f);
			graphics.Clear();
			
			// GameCore
			gameCore.SetViewport(graphics);
			// GameCore sets its own viewport after the full-screen clear, so only its region is
			// redrawn.
			gameCore.Render();
			
			// Done
			graphics.SwapBuffers();
		}
	}
}

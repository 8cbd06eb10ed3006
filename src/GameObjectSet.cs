/*
 * Holds the shared GameObjectManager, one GameObjectCache per effect kind and three effect lists.
 * Initialize builds them all and fills each cache with 64 new effect objects; Terminate drops
 * every reference. When an effect's Move finishes its display time, the effect returns itself to
 * its matching cache here through GameCore.GetInstance().gameObjectSet. So Initialize must run
 * before any effect moves, because every field is null until then.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace VelvaDex
{
	//! @brief
	//! Manage instances related to in-game generation objects
	public class GameObjectSet
	{
		public GameObjectManager gameObjectManager = null;

		// Cache
		public GameObjectCache gameObjectCacheEffectSpriteSheet = null;
		/// <summary>
		/// Each effect class's Move hands itself back to the field named after it, so renaming or
		/// merging these fields means changing those Move methods too.
		/// </summary>
		public GameObjectCache gameObjectCacheEffectSpriteSheet3D = null;
		public GameObjectCache gameObjectCacheEffectSprite = null;
		public GameObjectCache gameObjectCacheEffectSprite3D = null;
		public GameObjectCache gameObjectCacheEffectText = null;

		// Effect object lists
		public List<GameObjectBase> listEffectDepthOn = null;
		public List<GameObjectBase> listEffectDepthOff = null;
		public List<GameObjectBase> listEffectText = null;

		public GameObjectSet()
		{
		}
		
		//! @brief
		//! Initialization
		public void Initialize()
		{
			// Create GameObjectManager
			this.gameObjectManager = new GameObjectManager();

			// Create GameObjectCache
			this.gameObjectCacheEffectSpriteSheet    = new GameObjectCache();
			this.gameObjectCacheEffectSpriteSheet3D  = new GameObjectCache();
			this.gameObjectCacheEffectSprite         = new GameObjectCache();
			this.gameObjectCacheEffectSprite3D       = new GameObjectCache();
			this.gameObjectCacheEffectText           = new GameObjectCache();

			// Create GameObjectList
			this.listEffectDepthOn  = new List<GameObjectBase>();
			this.listEffectDepthOff = new List<GameObjectBase>();
			this.listEffectText     = new List<GameObjectBase>();

			// Pre-generate 64 effects and push them into the cache
			
			for (int i = 0; i < 64; i++)
			{
				// These objects come from the parameterless constructor and hold no effect
				// settings until their own Initialize is called.
				this.gameObjectCacheEffectSpriteSheet.Cache(new GameObjectEffectSpriteSheet());
			}
			
			for (int i = 0; i < 64; i++)
			{
				this.gameObjectCacheEffectSpriteSheet3D.Cache(new GameObjectEffectSpriteSheet3D());
			}
			
			for (int i = 0; i < 64; i++)
			{
				this.gameObjectCacheEffectSprite.Cache(new GameObjectEffectSprite());
			}

			for (int i = 0; i < 64; i++)
			{
				this.gameObjectCacheEffectSprite3D.Cache(new GameObjectEffectSprite3D());
			}
			
			for (int i = 0; i < 64; i++)
			{
				this.gameObjectCacheEffectText.Cache(new GameObjectEffectText());
			}
		}
		//! @brief
		//! Termination
		public void Terminate()
		{
			// Destroy GameObjectManager
			this.gameObjectManager = null;

			// Destroy GameObjectCache
			this.gameObjectCacheEffectSpriteSheet    = null;
			// Only references are cleared, so Terminate has to come after the last effect Move
			// that would return an object to a cache.
			this.gameObjectCacheEffectSpriteSheet3D  = null;
			this.gameObjectCacheEffectSprite         = null;
			this.gameObjectCacheEffectSprite3D       = null;
			this.gameObjectCacheEffectText           = null;

			// Destroy GameObjectList
			this.listEffectDepthOn  = null;
			this.listEffectDepthOff = null;
			this.listEffectText     = null;
		}
};
}

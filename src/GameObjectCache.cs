/*
 * A pool of reusable game objects that hands them out oldest first. Every access locks the list,
 * so Cache and Get can be called from different threads.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace VelvaDex
{
	public class GameObjectCache
	{
		public List<GameObjectBase>	listGameObjectCache			= new List<GameObjectBase>();
		
		//
		// キャッシュにゲームオブジェクトを追加する
		//
		public void Cache(GameObjectBase gameObject)
		{
			lock(listGameObjectCache)
			{
				listGameObjectCache.Add(gameObject);
			}
		}

		//
		// キャッシュにゲームオブジェクトを取得する
		//
		public GameObjectBase Get()
		{
			GameObjectBase gameObject;
			
			lock(listGameObjectCache)
			{
				if ( listGameObjectCache.Count == 0 )
					// キャッシュが空の時はnullを返す
					gameObject = null;
				else
					// キャッシュからゲームオブジェクトを取り出す
					gameObject = listGameObjectCache[0];

				// キャッシュからゲームオブジェクトを削除する
				if ( gameObject != null )
					listGameObjectCache.Remove(gameObject);
			}
			return gameObject;
		}
	}
}

using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace VelvaDex
{
	//! @brief
	//! Management of objects generated in game
	public class GameObjectManager
	{
		/// <summary>
		/// Reused scratch list so deletions happen after iteration; removing inside foreach would
		/// throw.
		/// </summary>
		private	List<GameObjectBase> listRemove = null;

		public GameObjectManager()
		{
			this.listRemove = new List<GameObjectBase>();
		}
		//! @brief
		//! Determine matrix
		//!
		//! @param[in]	gameObject  Object instance
		public Matrix4 Transform(GameObjectBase gameObject)
		{
			// Rotation is applied before scaling; translation is not included.
			Matrix4	matrixR = Matrix4.RotationYxz(gameObject.rotation);
			Matrix4	matrixS = Matrix4.Scale(gameObject.scale);
			Matrix4	matrixRS = matrixR * matrixS;
			return matrixRS;
		}
		//! @brief
		//! Squared distance between two characters
		public float Distance(GameObjectBase gameObject1, GameObjectBase gameObject2)
		{
			float x = gameObject1.position.X - gameObject2.position.X;
			float y = gameObject1.position.Y - gameObject2.position.Y;
			float z = gameObject1.position.Z - gameObject2.position.Z;
			// Left squared so callers compare against a squared radius without a square root.
			return (x * x + y * y + z * z);
		}
		//! @brief
		//! Calculate the direction from one point to another.
		//! (Determine player.rotation.Y)
		//! @param[in]  positionFrom	World coordinates
		//! @param[in]  positionTo      World coordinates
		//! @return Angle
		public float Direction(Vector3 positionFrom, Vector3 positionTo)
		{
			float direction;

			// Only X and Z are used, so height difference never affects the angle.
			float x = positionTo.X - positionFrom.X;
			float z = positionTo.Z - positionFrom.Z;
			direction = GameMath.GetDirection(x, z);

			return direction;
		}
		//! @brief
		//! Calculate the direction from one object to another.
		//! (Determine player.rotation.Y)
		//! @param[in]  gameObjectFrom	Source object
		//! @param[in]  gameObjectTo    Target object
		//! @return Angle
		public float Direction(GameObjectBase gameObjectFrom, GameObjectBase gameObjectTo)
		{
			return Direction(gameObjectFrom.position, gameObjectTo.position);
		}
		//! @brief
		//! Move
		//!
		//! @param[in]	listGameObject	List of objects to move
		public void Move(List<GameObjectBase> listGameObject)
		{
			bool isDelete = false;

			// Cleared first because the same list is shared with the list-versus-list collision
			// check.
			listRemove.Clear();

			// Move object
			foreach(GameObjectBase gameObject in listGameObject)
			{
				// Objects returning true have already returned themselves to their pool; here they
				// only leave the active list.
				isDelete = gameObject.Move();
				if (isDelete)
				{
					listRemove.Add(gameObject);
				}
			}
			// Delete deletion target from original list
			foreach (GameObjectBase gameObject in listRemove)
			{
				listGameObject.Remove(gameObject);
			}
		}
		//! @brief
		//! Draw
		//!
		//! @param[in]	listGameObject	List of objects to draw
		public void Draw(List<GameObjectBase> listGameObject)
		{
			// Draw object
			foreach (GameObjectBase gameObject in listGameObject)
			{
				gameObject.Draw();
			}
		}
		//! @brief
		//! Collision detection (two characters)
		//!
		//! @param[in]	gameObject1	Object to detect collision
		//! @param[in]	gameObject2	Target detecting collision
		//! @retval	true	Collided
		//! @retval	false	Not collided
		public bool CollisionCheck(GameObjectBase gameObject1, GameObjectBase gameObject2)
		{
			bool ret = false;
			bool collisionCheck1 = false;
			bool collisionCheck2 = false;

			// Collision detection
			collisionCheck1 = gameObject1.CollisionCheck(gameObject2);
			// Both sides are asked, so either object alone may decide a hit.
			collisionCheck2 = gameObject2.CollisionCheck(gameObject1);

			if (collisionCheck1 || collisionCheck2)
			{
				// Both handlers run but their deletion results are ignored here; the caller must
				// remove objects itself.
				gameObject1.Collision(gameObject2);
				gameObject2.Collision(gameObject1);
				ret = true;
			}

			return ret;
		}
		//! @brief
		//! Collision detection (multiple characters)
		//!
		//! @param[in]	gameObject			Object to detect collision
		//! @param[in]	listGameObject		List to detect collision
		//! @retval	true	Collided
		//! @retval	false	Not collided
		public bool CollisionCheck(GameObjectBase gameObject, List<GameObjectBase> listGameObject)
		{
			bool ret = false;
			bool collisionCheck1 = false;
			bool collisionCheck2 = false;
			bool collisionRes = false;
			GameObjectBase gameObjectRemove = null;

			foreach(GameObjectBase gameObjectEnemy in listGameObject)
			{
				// Collision detection
				collisionCheck1 = gameObject.CollisionCheck(gameObjectEnemy);
				collisionCheck2 = gameObjectEnemy.CollisionCheck(gameObject);
				if (collisionCheck1 || collisionCheck2)
				{
					// Collided
					gameObject.Collision(gameObjectEnemy);
					collisionRes = gameObjectEnemy.Collision(gameObject);
					if (collisionRes)
					{
						gameObjectRemove = gameObjectEnemy;
					}
					ret = true;
					// Stops at the first hit, so at most one object in the list reacts per call.
					break;
				}
			}

			// Target destruction
			if(gameObjectRemove != null)
			{
				// Removal waits until after the loop, since removing during foreach would throw.
				listGameObject.Remove(gameObjectRemove);
			}

			return ret;
		}
		//! @brief
		//! Collision detection (between multiple characters)
		//!
		//! @param[in]	listGameObject1		List of detected collisions
		//! @param[in]	listGameObject2		List being detected for collisions
		public void CollisionCheck(List<GameObjectBase> listGameObject1, List<GameObjectBase> listGameObject2)
		{
			bool collisionCheck1 = false;
			bool collisionCheck2 = false;
			bool collisionRes = false;
			GameObjectBase gameObjectRemove = null;

			listRemove.Clear();

			// Each shot handles at most one enemy, the first it hits.
			foreach (GameObjectBase gameObjectShot in listGameObject1)
			{
				foreach (GameObjectBase gameObjectEnemy in listGameObject2)
				{
					// Collision detection
					collisionCheck1 = gameObjectShot.CollisionCheck(gameObjectEnemy);
					collisionCheck2 = gameObjectEnemy.CollisionCheck(gameObjectShot);
					if (collisionCheck1 || collisionCheck2)
					{
						// Collided
						collisionRes = gameObjectShot.Collision(gameObjectEnemy);
						if (collisionRes)
						{
							// A shot is collected and removed only after all loops, so the outer
							// iteration stays valid.
							listRemove.Add(gameObjectShot);
						}
						collisionRes = gameObjectEnemy.Collision(gameObjectShot);
						if (collisionRes)
						{
							gameObjectRemove = gameObjectEnemy;
						}
						break;
					}

				}
				// Target destruction
				if(gameObjectRemove != null)
				{
					listGameObject2.Remove(gameObjectRemove);
				}

			}
			// Delete deletion target from original list
			foreach(GameObjectBase gameObject in listRemove)
			{
				listGameObject1.Remove(gameObject);
			}
		}
	};
}

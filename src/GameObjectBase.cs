/*
 * Base for anything the game moves, draws and collides: shared transform fields plus four abstract
 * hooks, where Move returns true once an object is finished.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace VelvaDex
{
	public abstract class GameObjectBase
	{
		public Vector3					position		= new Vector3();
		public Vector3					rotation		= new Vector3();
		public Vector3					scale			= new Vector3();
		public float					collision		= 0f;
		protected Matrix4				matrixWorld;
		protected Matrix4				matrixWorldViewProjection;

		public abstract bool	Move();
		public abstract void	Draw();
		public abstract bool	CollisionCheck(GameObjectBase gameObject);
		public abstract bool	Collision(GameObjectBase gameObject);
	}
}

/*
 * Spawns visual effects at a position. Each method takes a free effect object from the matching
 * pool in gameObjectSet, configures it and adds it to a list in gameObjectSet. When the pool is
 * empty the request is silently dropped, so how many effects can appear at once is limited by what
 * the pool holds. Text effects go to listEffectText, and every other kind goes to
 * listEffectDepthOff.
 */
using Sce.PlayStation.Core;

namespace VelvaDex
{
	public class GameObjectEffectLibrary
	{
		public static void PublishEffect_Text(Vector3 position, string text)
		{
			GameCore game = GameCore.GetInstance();
			
			// Get returns the base type; a null from an empty pool passes the cast unchanged,
			// which is why the null check follows the cast.
			GameObjectEffectText effect = (GameObjectEffectText)game.gameObjectSet.gameObjectCacheEffectText.Get();
			if ( effect == null )
			{
				return;
			}
			
			effect.Initialize(position, 0, 45, text);
			game.gameObjectSet.listEffectText.Add(effect);
		}
		
		public static void PublishEffect_Attack(Vector3 position, int wait)
		{
			GameCore game = GameCore.GetInstance();
			
			GameObjectEffectSprite3D effect = (GameObjectEffectSprite3D)game.gameObjectSet.gameObjectCacheEffectSprite3D.Get();
			if ( effect == null )
			{
				return;
			}
			
			// Random.Next excludes its upper bound, so the tilt is a whole number of degrees from
			// 15 to 164, converted to radians and passed as the Z component of the second vector.
			float angle = FMath.Radians(game.random.Next(15, 165));
			effect.Initialize(	position,
								new Vector3(0f, 0f, angle),
								new Vector2(50f, 0),
								new Vector2(0f, 400f),
								Vector4.One,
								Vector4.One,
								GameObjectEffectSprite3D.Curve.Sin,
								wait,
								20,
								"effect_00"
				);
			game.gameObjectSet.listEffectDepthOff.Add(effect);
		}
		
		public static void PublishEffect_SpecialAttack_00(Vector3 position, int wait)
		{
			GameCore game = GameCore.GetInstance();
			
			GameObjectEffectSpriteSheet3D effect = (GameObjectEffectSpriteSheet3D)game.gameObjectSet.gameObjectCacheEffectSpriteSheet3D.Get();
			if ( effect == null )
			{
				return;
			}
			
			// The four special attacks share this call shape: 00 and 01 differ only in three
			// numeric arguments and the texture, and 02 and 03 differ only in the texture.
			effect.Initialize(
								position,
								Vector3.Zero,
								new Vector2(256f, 256f),
								new Vector2(256f, 256f),
								false,
								Vector4.One,
								Vector4.One,
								GameObjectEffectSpriteSheet3D.Curve.Linear,
								wait,
								120,
								120,
								48,
								128,
								1024,
								-2,
								-2,
								"effect_01"
				);
			game.gameObjectSet.listEffectDepthOff.Add(effect);
		}
		
		public static void PublishEffect_SpecialAttack_01(Vector3 position, int wait)
		{
			GameCore game = GameCore.GetInstance();
			
			GameObjectEffectSpriteSheet3D effect = (GameObjectEffectSpriteSheet3D)game.gameObjectSet.gameObjectCacheEffectSpriteSheet3D.Get();
			if ( effect == null )
			{
				return;
			}
			
			effect.Initialize(
								position,
								Vector3.Zero,
								new Vector2(256f, 256f),
								new Vector2(256f, 256f),
								false,
								Vector4.One,
								Vector4.One,
								GameObjectEffectSpriteSheet3D.Curve.Linear,
								wait,
								120,
								120,
								64,
								128,
								1024,
								-4,
								-10,
								"effect_02"
				);
			game.gameObjectSet.listEffectDepthOff.Add(effect);
		}
		
		public static void PublishEffect_SpecialAttack_02(Vector3 position, int wait)
		{
			GameCore game = GameCore.GetInstance();
			
			GameObjectEffectSpriteSheet3D effect = (GameObjectEffectSpriteSheet3D)game.gameObjectSet.gameObjectCacheEffectSpriteSheet3D.Get();
			if ( effect == null )
			{
				return;
			}
			
			effect.Initialize(
								position,
								Vector3.Zero,
								new Vector2(256f, 256f),
								new Vector2(256f, 256f),
								true,
								Vector4.One,
								Vector4.One,
								GameObjectEffectSpriteSheet3D.Curve.Linear,
								wait,
								120,
								60,
								32,
								128,
								1024,
								0,
								0,
								"effect_03"
				);
			game.gameObjectSet.listEffectDepthOff.Add(effect);
		}
		
		public static void PublishEffect_SpecialAttack_03(Vector3 position, int wait)
		{
			GameCore game = GameCore.GetInstance();
			
			GameObjectEffectSpriteSheet3D effect = (GameObjectEffectSpriteSheet3D)game.gameObjectSet.gameObjectCacheEffectSpriteSheet3D.Get();
			if ( effect == null )
			{
				return;
			}
			
			effect.Initialize(
								position,
								Vector3.Zero,
								new Vector2(256f, 256f),
								new Vector2(256f, 256f),
								true,
								Vector4.One,
								Vector4.One,
								GameObjectEffectSpriteSheet3D.Curve.Linear,
								wait,
								120,
								60,
								32,
								128,
								1024,
								0,
								0,
								"effect_04"
				);
			game.gameObjectSet.listEffectDepthOff.Add(effect);
		}
	}
}

/*
 * Draws bitmap-font text. An XML file of glyph records is loaded into a lookup keyed by
 * one-character strings, and each glyph names a source rectangle in one of the textures attached
 * afterwards. SetTexture must be called before Render, because textureId indexes the textures in
 * the order they were added. The measuring and drawing methods walk the string the same way and
 * skip characters that have no glyph. Render tints every glyph with the color last passed to
 * SetColor.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace VelvaDex
{
	public class FontDictionary
	{
		public class FontElement
		{
			public string	key			= "";
			public int		textureId	= 0;
			public int		vramX		= 0;
			public int		vramY		= 0;
			public int		sizeX		= 0;
			public int		sizeY		= 0;
			public int		offsetX		= 0;
			public int		offsetY		= 0;
			public int		advanceX	= 0;
			public int		advanceY	= 0;
		}
		
		private FontElement[]						fontElement;
		private Dictionary<string, FontElement>	dictionaryFont;
		private List<Texture2D>						listTexture2D;
		private Vector4								color			= new Vector4(1f, 1f, 1f, 1f);
		
		//
		// 初期化
		//
		public FontDictionary(string filename)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(FontElement[]));
			FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
			fontElement = (FontElement[])serializer.Deserialize(fileStream);
			fileStream.Close();
			
			dictionaryFont = new Dictionary<string, FontElement>();
			foreach ( FontElement element in fontElement )
			{
				// An empty key is stored as a single space so that space characters in text find a
				// glyph; Dictionary.Add throws on a duplicate key, including two empty keys.
				if ( element.key == "" )
				{
					element.key = " ";
				}
				dictionaryFont.Add(element.key, element);
			}
			
			listTexture2D = new List<Texture2D>();
		}
		
		//
		// テクスチャ設定
		//
		public void SetTexture(Texture2D texture)
		{
			listTexture2D.Add(texture);
		}
		
		//
		// 色設定
		//
		public void SetColor(float r, float g, float b, float a)
		{
			color.X = r;
			color.Y = g;
			color.Z = b;
			color.W = a;
		}
		
		//
		// テキストの幅を取得
		//
		public int GetTextWidth(string text)
		{
			FontElement element;
			int width = 0;
			// Sums the advance of each known character, so "AB" with advances 10 and 12 measures
			// 22; unknown characters add nothing.
			for ( int i = 0; i < text.Length; i++ )
			{
				if ( dictionaryFont.TryGetValue(text[i].ToString(), out element) )
				{
					width += element.advanceX;
				}
			}
			return width;
		}
		
		//
		// テキストの高さを取得
		//
		public int GetTextHeight(string text)
		{
			FontElement element;
			int height = 0;
			for ( int i = 0; i < text.Length; i++ )
			{
				if ( dictionaryFont.TryGetValue(text[i].ToString(), out element) )
				{
					// Height is the largest offsetY plus sizeY among known glyphs, measured from
					// the y passed to Render; an empty or all-unknown string gives 0.
					int bottom = element.offsetY + element.sizeY;
					if ( height < bottom )
					{
						height = bottom;
					}
				}
			}
			return height;
		}
		
		//
		// 描画
		//
		public void Render(float x, float y, string text)
		{
			GameCore game = GameCore.GetInstance();
			
			game.effectSprite2D.Begin();
			
			float dx1;
			float dx2;
			float dy1;
			float dy2;
			float sx1;
			float sx2;
			float sy1;
			float sy2;
			FontElement element;
			
			for ( int i = 0; i < text.Length; i++ )
			{
				if ( dictionaryFont.TryGetValue(text[i].ToString(), out element) )
				{
					// 転送先
					dx1 = x + element.offsetX;
					dy1 = y + element.offsetY;
					dx2 = dx1 + element.sizeX;
					dy2 = dy1 + element.sizeY;
					
					// 転送元
					sx1 = element.vramX;
					sy1 = element.vramY;
					sx2 = sx1 + element.sizeX;
					sy2 = sy1 + element.sizeY;
					
					game.effectSprite2D.Render(EffectSprite2D.BlendMode.Normal, listTexture2D[element.textureId], dx1, dy1, dx2, dy2, sx1, sy1, sx2, sy2, color.X, color.Y, color.Z, color.W);
					
					// Only the pen x moves, so text draws on one line and unknown characters take
					// no space.
					x += element.advanceX;
				}
			}
			
			game.effectSprite2D.End();
		}
	}
}

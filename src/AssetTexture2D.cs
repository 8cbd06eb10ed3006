/*
 * Loads each file in the texture resource folder as a Texture2D, one file per Load call, keyed by
 * bare file name. Initialize lists the folder and must come first. Load is repeated until
 * LoadComplete is true, GetAsset returns null for unknown names, and Terminate disposes all
 * textures.
 */
using System.IO;
using System.Collections.Generic;
using Sce.PlayStation.Core.Graphics;

namespace VelvaDex
{
	public class AssetTexture2D
	{
		private string assetPath = "/Application/resources/texture/";
		private string[] files;
		private Dictionary<string, Texture2D> assetDictionary;
		private bool loadComplete;
		private int loadProcess;
		
		public void Initialize()
		{
			files = Directory.GetFiles(assetPath);
			assetDictionary = new Dictionary<string, Texture2D>();
			loadComplete = false;
			loadProcess = 0;
		}
		
		public void Terminate()
		{
			foreach(KeyValuePair<string, Texture2D> item in assetDictionary)
			{
				item.Value.Dispose();
			}
		}
		
		public void Load()
		{
			if (loadComplete) return;

			string filename = Path.GetFileName(files[loadProcess]);
			assetDictionary[filename] = new Texture2D(files[loadProcess], false);
			++loadProcess;
			
			// Completion flips on the call that loads the last file, so LoadProcess reads exactly
			// 1 at that point.
			if (loadProcess == files.Length)
			{
				loadComplete = true;
			}
		}
		
		public float LoadProcess()
		{
			return (float)loadProcess / files.Length;
		}
		
		public bool LoadComplete()
		{
			return loadComplete;
		}
		
		public Texture2D GetAsset(string key)
		{
			bool result;
			Texture2D value;
			
			result = assetDictionary.TryGetValue(key, out value);
			
			if (result)
				return value;
			return null;
		}

	}
}

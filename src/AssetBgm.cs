/*
 * Loads each file found in the bgm resource folder as a Bgm, one file per Load call, and keys it
 * by bare file name. Initialize lists the folder and resets progress. Callers then call Load
 * repeatedly while watching LoadProcess or LoadComplete, read entries with GetAsset, and finally
 * call Terminate to dispose them.
 */
using System.IO;
using System.Collections.Generic;
using Sce.PlayStation.Core.Audio;

namespace VelvaDex
{
	public class AssetBgm
	{
		private string assetPath = "/Application/resources/bgm/";
		private string[] files;
		private Dictionary<string, Bgm> assetDictionary;
		private bool loadComplete;
		private int loadProcess;
		
		public void Initialize()
		{
			files = Directory.GetFiles(assetPath);
			assetDictionary = new Dictionary<string, Bgm>();
			loadComplete = false;
			loadProcess = 0;
		}
		
		public void Terminate()
		{
			foreach(KeyValuePair<string, Bgm> item in assetDictionary)
			{
				item.Value.Dispose();
			}
		}
		
		public void Load()
		{
			if (loadComplete) return;
			
			string filename = Path.GetFileName(files[loadProcess]);
			assetDictionary[filename] = new Bgm(files[loadProcess]);
			++loadProcess;
			
			if (loadProcess == files.Length)
			{
				loadComplete = true;
			}
		}
		
		public float LoadProcess()
		{
			// Share of files loaded so far, e.g. 3 of 12 files gives 0.25.
			return (float)loadProcess / files.Length;
		}
		
		public bool LoadComplete()
		{
			return loadComplete;
		}
		
		public Bgm GetAsset(string key)
		{
			bool result;
			Bgm value;
			
			result = assetDictionary.TryGetValue(key, out value);
			
			if (result)
				return value;
			return null;
		}
	}
}

/*
 * Loads each file in the model resource folder as a BasicModel, one per Load call, keyed by file
 * name without its folder. After Initialize lists the folder, Load is called until LoadComplete is
 * true. GetAsset returns null for an unknown name, and Terminate disposes every loaded model.
 */
using System.IO;
using System.Collections.Generic;
using Sce.PlayStation.HighLevel.Model;

namespace VelvaDex
{
	public class AssetModel
	{
		private string assetPath = "/Application/resources/model/";
		private string[] files;
		private Dictionary<string, BasicModel> assetDictionary;
		private bool loadComplete;
		private int loadProcess;
		
		public void Initialize()
		{
			files = Directory.GetFiles(assetPath);
			assetDictionary = new Dictionary<string, BasicModel>();
			loadComplete = false;
			loadProcess = 0;
		}
		
		public void Terminate()
		{
			foreach(KeyValuePair<string, BasicModel> item in assetDictionary)
			{
				item.Value.Dispose();
			}
		}
		
		public void Load()
		{
			// Returning early once done lets the caller keep calling Load every frame without
			// reading past the end of the file list.
			if (loadComplete) return;

			string filename = Path.GetFileName(files[loadProcess]);
			assetDictionary[filename] = new BasicModel(files[loadProcess], 0);
			++loadProcess;
			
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

		public BasicModel GetAsset(string key)
		{
			bool result;
			BasicModel value;
			
			result = assetDictionary.TryGetValue(key, out value);
			
			if (result)
				return value;
			return null;
		}
	}
}

/*
 * Loads each file in the sound resource folder as a Sound, creates one player for it, and stores
 * the pair under the bare file name, one file per Load call. Initialize lists the folder, Load
 * runs until LoadComplete is true, GetAsset fetches a pair, and Terminate disposes both halves of
 * every pair.
 */
using System.IO;
using System.Collections.Generic;
using Sce.PlayStation.Core.Audio;

namespace VelvaDex
{
	public struct SoundContainer
	{
		public Sound sound;
		public SoundPlayer player;
	};
	
	public class AssetSound
	{
		private string assetPath = "/Application/resources/sound/";
		private string[] files;
		private Dictionary<string, SoundContainer> assetDictionary;
		private bool loadComplete;
		private int loadProcess;
		
		public void Initialize()
		{
			files = Directory.GetFiles(assetPath);
			assetDictionary = new Dictionary<string, SoundContainer>();
			loadComplete = false;
			loadProcess = 0;
		}
		
		public void Terminate()
		{
			foreach(KeyValuePair<string, SoundContainer> item in assetDictionary)
			{
				// The player is disposed before the sound it was created from.
				item.Value.player.Dispose();
				item.Value.sound.Dispose();
			}
		}
		
		public void Load()
		{
			if (loadComplete) return;
			
			string filename = Path.GetFileName(files[loadProcess]);
			SoundContainer container;
			container.sound = new Sound(files[loadProcess]);
			container.player = container.sound.CreatePlayer();
			assetDictionary[filename] = container;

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
		
		public SoundContainer GetAsset(string key)
		{
			bool result;
			SoundContainer value;
			value.sound = null;
			value.player = null;
			
			// On a miss TryGetValue sets value to its default, so an unknown name returns a
			// container whose sound and player are both null.
			result = assetDictionary.TryGetValue(key, out value);
			
			return value;
		}
	}
}

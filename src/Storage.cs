/*
 * Keeps a fixed-size array of integers and saves it to a file along with a check value. Write
 * stores every value followed by the GetHashCode of their int sum. It writes to a temporary file
 * first and then replaces the main file with it. Read renames a leftover temporary file when the
 * main file is missing, then loads the values only if the stored check matches. When Read returns
 * false, the array keeps its previous contents.
 */
using System;
using System.IO;

namespace VelvaDex
{
	/// <summary>
	/// ストレージ管理クラス
	/// </summary>
	public class Storage
	{
		public Storage( int dataCount )
		{
			int time = DateTime.Now.Second;
			systemRandom = new System.Random( time );

			// Indices run from 0 to dataCount - 1; SetData and GetData don't check the range, so
			// any other index throws from the array access.
			data = new int[dataCount];
			for( int i = 0; i < dataCount; i++ )
			{
				data[i] = 0;
			}
		}

		/// <summary>
		/// データをセットする
		/// </summary>
		/// <param name="index">インデックス</param>
		/// <param name="data">セットする数値</param>
		public void SetData( int index, int data )
		{
			this.data[index] = data; 
		}

		/// <summary>
		/// データを返す
		/// </summary>
		/// <param name="index">インデックス</param>
		/// <returns>データ</returns>
		public int GetData( int index )
		{
			return this.data[index];
		}

		/// <summary>
		/// 読み込み
		/// </summary>
		/// <returns>true 成功 false 失敗</returns>
		public bool Read()
		{
			int index;

			// 本体ファイル参照
			if( !File.Exists( filename ) )
			{
				// 本体ファイルがない時、一時ファイルが存在していたなら書き込み終了直後だったものと判断。
				if( File.Exists( filename_ ) )
				{
					File.Move( filename_, filename );
				}
			}

			// 本体ファイル読み込み
			if( File.Exists( filename ) )
			{
				using( FileStream fs = File.Open( filename, System.IO.FileMode.Open ) )
				{
					if( fs != null )
					{
						// ファイルサイズを取得
						long fileSize = fs.Length;

						// バイトバッファを生成
						byte[] buffer = new byte[fileSize];
						// The file holds data.Length four-byte values followed by one four-byte
						// check value. The values are read into dataCheck first, so data changes
						// only when the check matches.
						int[] dataCheck = new int[data.Length];

						// ファイルから読み込む
						fs.Read( buffer, 0, (int)fileSize );
						fs.Close();

						// チェック
						int storageData = 0;
						for( index = 0; index < data.Length; index++ )
						{
							Buffer.BlockCopy( buffer, 4 * index, dataCheck, 4 * index, 4 );
							storageData += dataCheck[index];
						}
						// The check is compared with the hash of the sum of the values just read,
						// computed the same way Write computes it; a mismatch leaves data
						// untouched and ends in a false return.
						int dataHash = BitConverter.ToInt32( buffer, data.Length * 4 );

						// 正常性確認
                        int hashCode = storageData.GetHashCode();
						if( hashCode == dataHash )
						{
							for( index = 0; index < data.Length; index++ )
							{
								data[index] = dataCheck[index];
							}
							// 読み込み成功
							return true;
						}
					}
					else
					{
						// FileInfo.Openに失敗 デフォルトのデータで起動する
						return false;
					}
				}
			}

			// ファイルが無かったのでデフォルトのデータで起動する
			return false;
		}

		/// <summary>
		/// 書き込み
		/// </summary>
		public void Write()
		{
			int index;

			// For 10 values the file is (10 + 1) * 4 = 44 bytes.
			int bufferSize = (data.Length + 1) * sizeof( int );

			// 書き込みデータ生成
			byte[] buffer = new byte[bufferSize];

			int storageData = 0;
			for( index = 0; index < data.Length; index++ )
			{
				// Values are copied in the platform's byte order, which matches how Read copies
				// them back.
				Buffer.BlockCopy( data, 4 * index, buffer, 4 * index, 4 );
				storageData += data[index];
			}
			int dataHash = storageData.GetHashCode();
			Buffer.BlockCopy( BitConverter.GetBytes( dataHash ), 0, buffer, data.Length * 4, 4 );

			// 書き込み
			try
			{
				// 一時ファイルに書き込み	書き込み中のみ作成して書き込み完了したら消す
				using( FileStream fs = File.Open( filename_, System.IO.FileMode.Create ) )
				{
					fs.SetLength( bufferSize );
					fs.Write( buffer, 0, bufferSize );
					fs.Close();
				}

				// 本体ファイルを削除
				if( File.Exists( filename ) )
				{
					// The main file has to be deleted before the move, because File.Move throws if
					// the target already exists.
					if( File.Exists( filename_ ) )
					{
						File.Delete( filename );
					}
				}

				// 一時ファイルを本体ファイルとする
				if( File.Exists( filename_ ) )
				{
					// Exceptions from any step end the save silently and nothing is reported to
					// the caller. A temporary file left without a main file is picked up by Read.
					File.Move( filename_, filename );
				}
			}
			catch( Exception )
			{
				// ファイル書き込み失敗
			}
		}

		private int[]			data	= null;

		private const string	filename 	= "/Documents/storage.dat";
		private const string	filename_	= "/Documents/storage_.dat";

		private System.Random	systemRandom	= null;
	}
}

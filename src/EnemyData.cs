/*
 * Loads an array of enemy records, each a name and an integer damageLimit read from XML
 * attributes, with one static call that reads the whole file.
 */
using System.Xml.Serialization;
using System.IO;

namespace VelvaDex
{
	public class EnemyData
	{
		[XmlAttribute]
		public string	name		= "";
		[XmlAttribute]
		public int		damageLimit	= 0;
		
		public static EnemyData[] Create(string filename)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(EnemyData[]));
			FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
			EnemyData[] data = (EnemyData[])serializer.Deserialize(fileStream);
			fileStream.Close();
			return data;
		}
	}
}

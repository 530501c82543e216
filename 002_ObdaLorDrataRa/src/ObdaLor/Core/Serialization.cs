/*
 * Converts objects to and from BinaryFormatter byte arrays through a MemoryStream. The Base64 pair
 * wraps these so an object can travel as text, and each deserializer expects output from its
 * matching serializer. Types not marked serializable make Serialize throw.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ObdaLor.Core
{
	internal class Serialization
	{
		#region Private constructor

		private Serialization()
		{
		}
		#endregion
		
		#region Methods

		internal static byte[] SerializeObject(object obj)
		{
			MemoryStream memstm;
			BinaryFormatter binfmt;
			BinaryReader rdr;
			byte[] rgb;

			memstm = new MemoryStream();
			binfmt = new BinaryFormatter();
			binfmt.Serialize(memstm, obj);
			// Serialize leaves the stream at its end, so it must be rewound or ReadBytes would
			// return nothing.
			memstm.Position = 0;
			rdr = new BinaryReader(memstm);
			rgb = rdr.ReadBytes(Wasabi.Runtime.Conversion.CLng(memstm.Length));
			return rgb;
		}

		internal static System.Object DeserializeObject(byte[] rgb)
		{
			MemoryStream memstm;
			BinaryWriter wrtr;
			BinaryFormatter binfmt;
			object oRes;

			memstm = new MemoryStream();
			wrtr = new BinaryWriter(memstm);
			wrtr.Write(rgb);
			// Writing leaves the position after the last byte, so the rewind lets Deserialize
			// start at the header.
			memstm.Position = 0;
			binfmt = new BinaryFormatter();
			oRes = binfmt.Deserialize(memstm);
			return oRes;
		}

		internal static string SerializeObjectToBase64(object obj)
		{
			string sRes;

			sRes = System.Convert.ToBase64String(SerializeObject(obj));
			return sRes;
		}

		internal static object DeserializeObjectFromBase64(string s)
		{
			object oRes;

			// A malformed Base64 string makes FromBase64String throw before any deserialization
			// runs.
			oRes = DeserializeObject(System.Convert.FromBase64String(s));
			return oRes;
		}
		#endregion
	}
}

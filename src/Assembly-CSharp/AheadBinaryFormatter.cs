using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Utils.Binary
{
	public class AheadBinaryFormatter
	{
		private readonly BinaryFormatter _formatter = new BinaryFormatter { Binder = new SaveFileBinder() };

		public object Deserialize(Stream stream)
		{
			return _formatter.Deserialize(stream);
		}

		// Saves written by builds whose scripts sat in another assembly name the same types there.
		private class SaveFileBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				return Type.GetType(typeName + ", " + assemblyName) ?? typeof(PlayerDataObject).Assembly.GetType(typeName);
			}
		}
	}
}

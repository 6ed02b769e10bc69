/*
 * Reads saved player data with BinaryFormatter, but a binder decides which types the stream may
 * name. Allowed are primitives, strings, any type from the assembly that holds PlayerDataObject,
 * and a fixed list of system collections and delegate holders. Every generic argument is checked
 * the same way, and any other type stops deserialization with a SerializationException.
 */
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

		// Saves written by builds whose scripts sat in another assembly name the same types there. A save holds only
		// the game's types and the collections, comparers and delegates that they use.
		private class SaveFileBinder : SerializationBinder
		{
			private static readonly string[] SystemTypes =
			{
				"System.Collections.Generic.HashSet`1", "System.Collections.Generic.List`1", "System.Collections.Generic.KeyValuePair`2",
				"System.Collections.Generic.GenericEqualityComparer`1", "System.DelegateSerializationHolder",
				"System.DelegateSerializationHolder+DelegateEntry", "System.Reflection.MemberInfoSerializationHolder"
			};

			public override Type BindToType(string assemblyName, string typeName)
			{
				// When the recorded assembly yields no type, the type is looked up by name alone
				// in the assembly holding PlayerDataObject.
				Type type = Type.GetType(typeName + ", " + assemblyName) ?? typeof(PlayerDataObject).Assembly.GetType(typeName);
				if (type == null || !IsSaveType(type))
				{
					throw new SerializationException("Unexpected type in save file: " + typeName);
				}
				return type;
			}

			private static bool IsSaveType(Type type)
			{
				Type definition = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
				// The check recurses into generic arguments. List`1 of a game type passes, while
				// List`1 of a type outside these sets throws in BindToType.
				return (type.IsPrimitive || type == typeof(string) || definition.Assembly == typeof(PlayerDataObject).Assembly || Array.IndexOf(SystemTypes, definition.FullName) >= 0)
					&& Array.TrueForAll(type.GetGenericArguments(), IsSaveType);
			}
		}
	}
}

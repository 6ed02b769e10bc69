/*
 * A HashSet that can be serialized; the protected constructor passes SerializationInfo on to
 * HashSet so that deserialization can rebuild the set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class SerializableSet<T> : HashSet<T>
{
	public SerializableSet()
	{
	}

	protected SerializableSet(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}

/*
 * Keeps a networked object's physics bodies in step from server to clients. The server marks the
 * object dirty every frame. OnSerialize then snapshots each child Rigidbody2D's position and
 * rotation into the list and writes it. On a client, OnDeserialize reads the list, activates the
 * object and applies the entries to the bodies in the same order.
 */
using Unity;
using UnityEngine;
using UnityEngine.Networking;

public class SyncTransform : NetworkBehaviour
{
	public struct TransformInfo
	{
		public Vector2 position;
		public float rotation;
	}

	public class TransformInfoList : SyncListStruct<TransformInfo>
	{
		protected override void SerializeItem(NetworkWriter writer, TransformInfo item)
		{
			writer.Write(item.position.x);
			writer.Write(item.position.y);
			writer.Write(item.rotation);
		}

		protected override TransformInfo DeserializeItem(NetworkReader reader)
		{
			TransformInfo item = new TransformInfo();
			item.position = new Vector2(reader.ReadSingle(), reader.ReadSingle());
			item.rotation = reader.ReadSingle();
			return item;
		}
	}

	public class MySyncList : TransformInfoList
	{
		public new void SerializeItem(NetworkWriter writer, TransformInfo item)
		{
			base.SerializeItem(writer, item);
		}

		public new TransformInfo DeserializeItem(NetworkReader reader)
		{
			return base.DeserializeItem(reader);
		}
	}

	public MySyncList transforms = new MySyncList();

	private Rigidbody2D[] _bodies;

	private void Awake()
	{
		// Inactive children are included, so the body order matches on both sides for the same
		// object.
		_bodies = GetComponentsInChildren<Rigidbody2D>(true);
	}

	private void Update()
	{
		if (isServer)
		{
			SetDirtyBit(1u);
		}
	}

	public override bool OnSerialize(NetworkWriter writer, bool initialState)
	{
		// The list is rebuilt from the current bodies on every send, never updated piece by piece.
		transforms.Clear();
		foreach (Rigidbody2D body in _bodies)
		{
			transforms.AddInternal(new TransformInfo { position = body.transform.position, rotation = body.rotation });
		}
		GeneratedNetworkCode._WriteStructMySyncList_SyncTransform(writer, transforms);
		return true;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		GeneratedNetworkCode._ReadStructMySyncList_SyncTransform(reader, transforms);
		// Activates the object on every received update, including one that arrives while it is
		// inactive.
		gameObject.SetActive(true);
		// Limited by both counts: extra entries or extra bodies are ignored.
		for (int i = 0; i < transforms.Count && i < _bodies.Length; i++)
		{
			_bodies[i].transform.position = transforms.GetItem(i).position;
			_bodies[i].rotation = transforms.GetItem(i).rotation;
		}
	}
}

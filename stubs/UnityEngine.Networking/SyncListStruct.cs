// Stand-in for UnityEngine.Networking.SyncListStruct<T> (UNet HLAPI): synchronized struct list; the (weaver-written) subclass serializes items.
using System.Collections.Generic;

namespace UnityEngine.Networking {
    public abstract class SyncListStruct<T> where T : struct {
        readonly List<T> items = new List<T>();

        /// <summary>
        /// A ushort here, so it wraps past 65535; UNet's sync lists give an int Count.
        /// </summary>
        public ushort Count { get { return (ushort)items.Count; } }

        public void Clear() { items.Clear(); }

        public void AddInternal(T item) { items.Add(item); }

        public T GetItem(int i) { return items[i]; }

        protected abstract void SerializeItem(NetworkWriter writer, T item);

        protected abstract T DeserializeItem(NetworkReader reader);
    }
}

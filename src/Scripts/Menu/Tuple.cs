/*
 * Immutable pair of two values with value equality: two tuples are equal when both items are equal
 * by object.Equals, with two nulls counting as equal. GetHashCode combines the item hashes so that
 * equal tuples hash alike.
 */
using System;

namespace Utils {

    /// <summary>
    /// This class is used to pass 2 objects
    /// using only 1 parameter. This is especially useful when using C# events.
    /// </summary>
    public sealed class Tuple<T1, T2> {
        private readonly T1 item1;
        private readonly T2 item2;

        public Tuple(T1 item1, T2 item2) {
            this.item1 = item1;
            this.item2 = item2;
        }

        public T1 Item1 {
            get {
                return item1;
            }
        }

        public T2 Item2 {
            get {
                return item2;
            }
        }

        public override string ToString() {
            return string.Format("Tuple({0}, {1})", Item1, Item2);
        }

        /// <summary>
        /// Combines the item hashes with seed 17 and multiplier 23, a null item counting as 0; item
        /// hashes 5 and null give (17*23+5)*23 = 9108.
        /// </summary>
        public override int GetHashCode() {
            int hash = 17;
            hash = hash * 23 + ((item1 == null) ? 0 : item1.GetHashCode());
            hash = hash * 23 + ((item2 == null) ? 0 : item2.GetHashCode());

            return hash;
        }

        /// <summary>
        /// A null argument or any object that is not a Tuple&lt;T1, T2&gt; returns false; otherwise
        /// this defers to operator ==.
        /// </summary>
        public override bool Equals(object o) {
            if(!(o is Tuple<T1, T2>))
                return false;

            Tuple<T1, T2> other = (Tuple<T1, T2>) o;

            return this == other;
        }

        public bool Equals(Tuple<T1, T2> other) {
            return this == other;
        }

        /// <summary>
        /// Calls the delegate once with both items, in order.
        /// </summary>
        public void Unpack(Action<T1, T2> unpackerDelegate)
        {
            unpackerDelegate(Item1, Item2);
        }

        /// <summary>
        /// The null checks use ReferenceEquals so that this operator does not call itself.
        /// </summary>
        public static bool operator ==(Tuple<T1, T2> a, Tuple<T1, T2> b) {
            if (ReferenceEquals(a, null))
                return ReferenceEquals(b, null); //This means that if a is null, then a == b only if b is null as well

            if (ReferenceEquals(b, null))
                return false;

            if ((a.item1 == null && b.item1 != null) || (a.item2 == null && b.item2 != null)) return false;

            return object.Equals(a.item1, b.item1) && object.Equals(a.item2, b.item2);
        }

        public static bool operator !=(Tuple<T1, T2> a, Tuple<T1, T2> b) {
            return !(a == b);
        }
    }
}

/*
 * Keeps two independent lists and treats the elements at the same index as a pair. PairList owns
 * the two lists, and its indexer and lookups build a Pair on the fly through GetElementByIdx.
 * Enumeration hands the same live lists to PairListEnum, which rebuilds a pair from them on each
 * read of Current. When one list is longer, the shorter side reads as its type's default, and a
 * position where both sides are default yields null instead of a Pair. The two lists stay aligned
 * only when elements are added and removed on both sides together.
 */
namespace Battle
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Pair of elements from two list
    /// </summary>
    public class Pair<T, U>
    {
        T _left;
        U _right;

        public Pair() { }
        private Pair(T left, U right)
        {
            _left = left;
            _right = right;
        }

        public T Left
        {
            get
            {
                return _left;
            }

            set
            {
                _left = value;
            }
        }

        public U Right
        {
            get
            {
                return _right;
            }

            set
            {
                _right = value;
            }
        }

        /// <summary>
        /// True only when neither side equals its type's default. A Pair with one missing side,
        /// such as one read past the end of the shorter list, is not null but is not valid either.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !Object.Equals(_left, default(T)) && !Object.Equals(_right, default(U));
            }
        }

        /// <summary>
        /// Returns null only when both sides are default. A pair with just one default side is
        /// still created, but it reports IsValid as false.
        /// </summary>
        public static Pair<T, U> NewPair(T left, U right)
        {
            return (Object.Equals(left, default(T)) && Object.Equals(right, default(U))) ? 
                   null : new Pair<T, U>(left, right);
        }
    }

    /// <summary>
    /// Paired list which pairs elements on the same position from two lists
    /// </summary>
    public class PairList<T, U> : IEnumerable
    {
        List<T> _left;
        List<U> _right;

        public PairList() 
        {
            _left = new List<T>();
            _right = new List<U>();
        }

        /// <summary>
        /// Stores the given lists by reference, so changes made through the caller's references and
        /// changes made through this PairList affect the same lists.
        /// </summary>
        private PairList(List<T> left, List<U> right)
        {
            _left = left;
            _right = right;
        }

        public List<T> Left
        {
            get
            {
                return _left;
            }

            set
            {
                _left = value;
            }
        }

        public List<U> Right
        {
            get
            {
                return _right;
            }

            set
            {
                _right = value;
            }
        }

        // Take the length of the longer list as the "Count"
        public int Count
        {
            get
            {
                // For example, 3 left and 5 right elements give a Count of 5, and positions 3 and
                // 4 then pair a default left with a real right.
                return _left.Count > _right.Count ? _left.Count : _right.Count;
            }
        }

        /// <summary>
        /// Counts only the positions where both sides are non-default. With 3 non-default left and
        /// 5 non-default right elements, the result is 3 while Count is 5.
        /// </summary>
        public int PairCount
        {
            get
            {
                int count = 0;
                // The indexer can return null at positions where both sides are default, so
                // those positions are skipped.
                for (int i = 0; i < Count; i++)
                {
                    Pair<T, U> pair = this[i];
                    if (pair != null && pair.IsValid)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        public Pair<T, U> this[int index]
        {
            get
            {
                return GetElementByIdx(index);
            }

            // Writes both sides at an existing index. The index must already exist in both lists,
            // because List indexing does not grow a list.
            set
            {
                _left[index] = value.Left;
                _right[index] = value.Right;
            }
        }

        public static PairList<T, U> NewPairList(List<T> left, List<U> right)
        {
            return new PairList<T, U>(left, right);
        }

        public PairList<T, U> AddLeft(T element)
        {
            _left.Add(element);
            return this;
        }

        public PairList<T, U> AddRight(U element)
        {
            _right.Add(element);
            return this;
        }

        /// <summary>
        /// Appends to both lists. This keeps the new pair aligned only if both lists had the same
        /// length beforehand.
        /// </summary>
        public PairList<T, U> AddPair(Pair<T, U> pair)
        {
            this.AddLeft(pair.Left);
            this.AddRight(pair.Right);

            return this;
        }

        /// <summary>
        /// Removes both values at the first position where they are paired together, so later
        /// pairings stay aligned.
        /// </summary>
        public PairList<T, U> RemovePair(Pair<T, U> pair)
        {
            // Scans up to the longer length and treats missing slots as default. A pair with one
            // default side can therefore match a position past the end of the shorter list, and
            // only the list that actually has index i is shortened.
            for (int i = 0; i < Count; i++)
            {
                T left = i < _left.Count ? _left[i] : default(T);
                U right = i < _right.Count ? _right[i] : default(U);
                if (Object.Equals(left, pair.Left) && Object.Equals(right, pair.Right))
                {
                    if (i < _left.Count) _left.RemoveAt(i);
                    if (i < _right.Count) _right.RemoveAt(i);
                    break;
                }
            }

            return this;
        }

        /// <summary>
        /// Removes only the first equal left element. Every later left element shifts down one
        /// index and from then on pairs with a different right element.
        /// </summary>
        public PairList<T, U> RemoveLeft(T element)
        {
            _left.Remove(element);
            return this;
        }

        public PairList<T, U> RemoveRight(U element)
        {
            _right.Remove(element);

            return this;
        }

        /// <summary>
        /// Returns the pair at the first index whose left element equals the argument, or null if
        /// nothing matches. The result is also null when the matching left is default and the right
        /// side at that index is missing or default.
        /// </summary>
        public Pair<T, U> FindPair(T element)
        {
            for (int i = 0; i < _left.Count; i++)
            {
                T ele = _left[i];
                if (Object.Equals(ele, element))
                {
                    return GetElementByIdx(i);
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the right list in the same way, returning the pair at the first matching index
        /// or null.
        /// </summary>
        public Pair<T, U> FindPair(U element)
        {
            for (int i = 0; i < _right.Count; i++)
            {
                var ele = _right[i];
                if (Object.Equals(ele, element))
                {
                    return GetElementByIdx(i);
                }
            }

            return null;
        }

        public void Clear()
        {
            _left.Clear();
            _right.Clear();
        }

        /// <summary>
        /// Pads the shorter list with defaults, so any index below Count yields a pair or null. An
        /// index at or beyond Count has both sides default and also yields null.
        /// </summary>
        private Pair<T, U> GetElementByIdx(int idx)
        {
            T left = idx < _left.Count ? _left[idx] : default(T);
            U right = idx < _right.Count ? _right[idx] : default(U);

            return Pair<T, U>.NewPair(left, right);
        }

        /// <summary>
        /// Passes the live lists rather than copies, so enumeration reflects changes made while it
        /// runs. MoveNext rereads both counts on every step.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new PairListEnum<T, U>(_left, _right);
        }
    }

    /// <summary>
    /// Class which performs GetEnumerator() func in PairList
    /// </summary>
    public class PairListEnum<T, U> : IEnumerator
    {
        public List<T> _left;
        public List<U> _right;

        /// <summary>
        /// Starts before the first position, so MoveNext must be called once before Current reads
        /// index 0.
        /// </summary>
        int position = -1;

        public PairListEnum(List<T> left, List<U> right)
        {
            this._left = left;
            this._right = right;
        }

        public bool MoveNext()
        {
            position++;

            int lCount = _left.Count, rCount = _right.Count;

            // Keeps returning true until the longer list's length is reached; with 3 and 5
            // elements it returns true five times.
            return (position < (lCount > rCount ? lCount : rCount));
        }

        // Reset the pos to the initial state
        public void Reset()
        {
            position = -1;
        }

        public object Current
        {
            get
            {
                try
                {
                    T left = default(T);
                    U right = default(U);

                    if (position < _left.Count)
                    {
                        left = _left[position];
                    }

                    if (position < _right.Count)
                    {
                        right = _right[position];
                    }

                    // Yields null at a position where both sides are default, the same as the
                    // indexer does.
                    return Pair<T, U>.NewPair(left, right);
                }
                catch (IndexOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }
            }
        }
    }
}

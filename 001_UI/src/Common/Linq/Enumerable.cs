/*
 * Extension methods that forward each call unchanged to System.Linq.Enumerable, so code that
 * imports Common.Linq gets this fixed subset with System.Linq's behaviour: lazy operators stay
 * deferred, and null sources or empty inputs throw as they do there. A file that imports both
 * Common.Linq and System.Linq makes these calls ambiguous and does not compile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using L = System.Linq.Enumerable;

namespace Common.Linq
{
    /// <summary>
    /// 游戏使用的LINQ操作符，交给System.Linq实现
    /// </summary>
    public static class Enumerable
    {
        /// <summary>
        /// Stops after the first element, so it is cheap even on long or lazy sequences.
        /// </summary>
        public static bool Any<TSource>(this IEnumerable<TSource> source)
        {
            return L.Any(source);
        }

        public static bool Any<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            return L.Any(source, predicate);
        }

        public static bool All<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            return L.All(source, predicate);
        }

        public static IEnumerable<TResult> Cast<TResult>(this IEnumerable source)
        {
            return L.Cast<TResult>(source);
        }

        public static bool Contains<TSource>(this IEnumerable<TSource> source, TSource value)
        {
            return L.Contains(source, value);
        }

        /// <summary>
        /// Enumerates the whole sequence unless the source is a collection whose count System.Linq
        /// can read directly.
        /// </summary>
        public static int Count<TSource>(this IEnumerable<TSource> source)
        {
            return L.Count(source);
        }

        public static int Count<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            return L.Count(source, predicate);
        }

        /// <summary>
        /// Throws InvalidOperationException on an empty sequence; FirstOrDefault is the form that
        /// does not throw.
        /// </summary>
        public static TSource First<TSource>(this IEnumerable<TSource> source)
        {
            return L.First(source);
        }

        public static TSource First<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            return L.First(source, predicate);
        }

        /// <summary>
        /// Returns default(TSource) when nothing matches: null for reference types and 0 for int.
        /// </summary>
        public static TSource FirstOrDefault<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            return L.FirstOrDefault(source, predicate);
        }

        public static TSource LastOrDefault<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            return L.LastOrDefault(source, predicate);
        }

        /// <summary>
        /// Throws InvalidOperationException when the sequence is empty.
        /// </summary>
        public static int Max(this IEnumerable<int> source)
        {
            return L.Max(source);
        }

        public static int Max<TSource>(this IEnumerable<TSource> source, Func<TSource, int> selector)
        {
            return L.Max(source, selector);
        }

        /// <summary>
        /// Deferred and stable: elements with equal keys keep their input order, and sorting
        /// happens on first enumeration.
        /// </summary>
        public static IOrderedEnumerable<TSource> OrderBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return L.OrderBy(source, keySelector);
        }

        public static IOrderedEnumerable<TSource> OrderByDescending<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return L.OrderByDescending(source, keySelector);
        }

        /// <summary>
        /// Only takes a result of OrderBy or OrderByDescending, and breaks ties left by the earlier
        /// key.
        /// </summary>
        public static IOrderedEnumerable<TSource> ThenByDescending<TSource, TKey>(this IOrderedEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return L.ThenByDescending(source, keySelector);
        }

        /// <summary>
        /// Buffers the whole source when first enumerated, then yields it from the end.
        /// </summary>
        public static IEnumerable<TSource> Reverse<TSource>(this IEnumerable<TSource> source)
        {
            return L.Reverse(source);
        }

        public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
        {
            return L.Select(source, selector);
        }

        public static IEnumerable<TResult> SelectMany<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, IEnumerable<TResult>> selector)
        {
            return L.SelectMany(source, selector);
        }

        /// <summary>
        /// Throws when zero elements match, and also when more than one does.
        /// </summary>
        public static TSource Single<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            return L.Single(source, predicate);
        }

        /// <summary>
        /// Returns default when nothing matches, but still throws when more than one element
        /// matches.
        /// </summary>
        public static TSource SingleOrDefault<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            return L.SingleOrDefault(source, predicate);
        }

        /// <summary>
        /// System.Linq sums int with checked arithmetic, so a total beyond int.MaxValue throws
        /// OverflowException instead of wrapping.
        /// </summary>
        public static int Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, int> selector)
        {
            return L.Sum(source, selector);
        }

        /// <summary>
        /// Enumerates immediately and copies, so later changes to the source do not affect the
        /// array.
        /// </summary>
        public static TSource[] ToArray<TSource>(this IEnumerable<TSource> source)
        {
            return L.ToArray(source);
        }

        public static List<TSource> ToList<TSource>(this IEnumerable<TSource> source)
        {
            return L.ToList(source);
        }

        /// <summary>
        /// Deferred: yields the distinct elements of first, then those of second not already seen,
        /// using default equality.
        /// </summary>
        public static IEnumerable<TSource> Union<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second)
        {
            return L.Union(first, second);
        }

        /// <summary>
        /// Deferred: the predicate runs only while the result is enumerated, and again on each
        /// enumeration.
        /// </summary>
        public static IEnumerable<TSource> Where<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            return L.Where(source, predicate);
        }
    }
}

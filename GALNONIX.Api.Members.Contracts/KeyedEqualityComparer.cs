/*
 * Compares objects by a key drawn from each one, so sets and LINQ operations treat two instances
 * with equal keys as the same. Each comparer holds a key selector and a key comparer, both fixed
 * at construction. The extension methods wrap LINQ Except and Union with this comparer, so callers
 * only pass a selector. GroupInformation uses it to match subgroups by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALNONIX.Api.Members.Contracts
{
    public class KeyedEqualityComparer<T, TKey> : IEqualityComparer<T> where T : class
    {
        private readonly Func<T, TKey> selector;
        private readonly IEqualityComparer<TKey> comparer;

        /// <summary>
        /// Both arguments are required; a null for either throws ArgumentNullException right away
        /// rather than on the first comparison.
        /// </summary>
        public KeyedEqualityComparer(Func<T, TKey> selector, IEqualityComparer<TKey> comparer)
        {
            this.selector = selector ?? throw new ArgumentNullException(nameof(selector));
            this.comparer = comparer ?? throw new ArgumentNullException(nameof(comparer));
        }

        public KeyedEqualityComparer(Func<T, TKey> selector) 
            : this(selector, EqualityComparer<TKey>.Default)
        {}

        /// <summary>
        /// Unlike the constructor, a null comparer here falls back to the default comparer for
        /// TKey; a null selector still throws.
        /// </summary>
        public static KeyedEqualityComparer<T, TKey> Create(Func<T, TKey> selector, IEqualityComparer<TKey> comparer = null)
        {
            return new KeyedEqualityComparer<T, TKey>(selector, comparer ?? EqualityComparer<TKey>.Default);
        }

        /// <summary>
        /// perform default equality comparison if both objects are null 
        /// </summary>
        public bool Equals(T x, T y)
        {
            if (null == x && null == y)
            {
                return true; //both null
            }

            if (null == x || null == y)
            {
                return false; //one of them is null
            }

            // The selector runs only on non-null objects, so it need not guard its argument; a
            // null key is left to the key comparer.
            var xKey = selector(x);
            var yKey = selector(y);

            return comparer.Equals(xKey, yKey);
        }

        public int GetHashCode(T obj)
        {
            if (null == obj)
            {
                return 0;
            }

            // The hash comes from the key's own GetHashCode; a null object and a null key both
            // hash to 0.
            var hashCode = selector(obj);
            return hashCode?.GetHashCode() ?? 0;
        }
    }

    public static class KeyedEqualityComparerExtensions
    {
        /// <summary>
        /// Yields the distinct elements of first whose key matches no key in second, using the
        /// default key comparer; like Enumerable.Except, it runs lazily.
        /// </summary>
        public static IEnumerable<TSource> Except<TSource, TKey>(
            this IEnumerable<TSource> first, IEnumerable<TSource> second, Func<TSource, TKey> selector) where TSource : class
        {
            return first.Except(second, new KeyedEqualityComparer<TSource, TKey>(selector));
        }

        public static IEnumerable<TSource> Except<TSource, TKey>(
            this IEnumerable<TSource> first, IEnumerable<TSource> second, Func<TSource, TKey> selector, IEqualityComparer<TKey> comparer) where TSource : class
        {
            return first.Except(second, new KeyedEqualityComparer<TSource, TKey>(selector, comparer));
        }

        /// <summary>
        /// Yields the distinct elements of both sequences by key and keeps the first one seen. With
        /// keys [1] and then [1, 2], the result is first's 1 and second's 2.
        /// </summary>
        public static IEnumerable<TSource> Union<TSource, TKey>(
            this IEnumerable<TSource> first, IEnumerable<TSource> second, Func<TSource, TKey> selector) where TSource : class
        {
            return first.Union(second, new KeyedEqualityComparer<TSource, TKey>(selector));
        }

        public static IEnumerable<TSource> Union<TSource, TKey>(
            this IEnumerable<TSource> first, IEnumerable<TSource> second, Func<TSource, TKey> selector, IEqualityComparer<TKey> comparer) where TSource : class
        {
            return first.Union(second, new KeyedEqualityComparer<TSource, TKey>(selector, comparer));
        }
    }
}

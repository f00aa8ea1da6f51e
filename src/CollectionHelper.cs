/*
 * Extension methods for null-or-empty checks, seeded or unseeded shuffles and random picks,
 * predicate searches over arrays and dictionaries, and appending one list to another. Exists and
 * the two-argument FindIndex both delegate to the range-checked FindIndex.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 集合扩展方法
/// </summary>
public static class CollectionHelper
{
    public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
    {
        if (collection == null)
        {
            return true;
        }
        return collection.Count == 0;
    }

    public static void Shuffle<T>(this IList<T> list, int? seed = null)
    {
        Shuffle(list, 0, seed);
    }

    /// <summary>
    /// Fisher-Yates shuffle over indices start to Count-1, leaving earlier items in place. Example
    /// with 4 items and start 1: n=3 swaps with a random index in 1..3, n=2 with one in 1..2, and
    /// n=1 with itself. A given seed repeats the same order, and a start at or past Count leaves
    /// the list unchanged.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list, int start, int? seed = null)
    {
        var random = seed.HasValue ? new Random(seed.Value) : new Random();
        int n = list.Count;
        while (n > start)
        {
            n--;
            int k = start + random.Next(n + 1 - start);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static T GetRandomItem<T>(this IList<T> list, int? seed = null)
    {
        var random = seed.HasValue ? new Random(seed.Value) : new Random();
        // The list must be non-empty: Next(0) returns 0, and indexing an empty list throws.
        int index = random.Next(list.Count);
        return list[index];
    }

    public static T GetRandomKey<K, T>(this IDictionary<K, T> dict, int? seed = null)
    {
        // Copies the values, not the keys, into a list and picks one of them.
        var values = new List<T>();
        values.AddRange(dict.Values);
        return GetRandomItem(values, seed);
    }

    public static bool Exists<T>(this T[] array, Predicate<T> match)
    {
        return FindIndex(array, match) != -1;
    }

    public static T Find<T>(this T[] array, Predicate<T> match)
    {
        if (match == null)
        {
            throw new ArgumentNullException("match");
        }
        for (int i = 0, length = array.Length; i < length; i++)
        {
            if (match(array[i]))
            {
                return array[i];
            }
        }
        // No match yields default(T), which cannot be told apart from a matching null or zero
        // element; use FindIndex when that matters.
        return default(T);
    }

    public static List<T> FindAll<T>(this T[] array, Predicate<T> match)
    {
        if (match == null)
        {
            throw new ArgumentNullException("match");
        }
        var result = new List<T>();
        for (int i = 0, length = array.Length; i < length; i++)
        {
            if (match(array[i]))
            {
                result.Add(array[i]);
            }
        }
        return result;
    }

    public static int FindIndex<T>(this T[] array, Predicate<T> match)
    {
        return FindIndex(array, 0, array.Length, match);
    }

    public static int FindIndex<T>(this T[] array, int startIndex, int count, Predicate<T> match)
    {
        int length = array.Length;
        if (startIndex < 0 || startIndex > length)
        {
            throw new ArgumentOutOfRangeException();
        }
        // Written as startIndex > length - count instead of adding, so a large count cannot
        // overflow. Example with length 5: start 3 and count 2 passes, while count 3 fails because
        // 3 > 2.
        if (count < 0 || startIndex > length - count)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (match == null)
        {
            throw new ArgumentNullException("match");
        }
        int end = startIndex + count;
        for (int i = startIndex; i < end; i++)
        {
            if (match(array[i]))
            {
                return i;
            }
        }
        return -1;
    }

    public static Dictionary<KType, EType> FindAll<KType, EType>(this IDictionary<KType, EType> dictionary, Predicate<EType> match)
    {
        if (match == null)
        {
            throw new ArgumentNullException("match");
        }
        var result = new Dictionary<KType, EType>();
        foreach (var pair in dictionary)
        {
            if (match(pair.Value))
            {
                result.Add(pair.Key, pair.Value);
            }
        }
        return result;
    }

    public static KeyValuePair<KType, EType>? Find<KType, EType>(this IDictionary<KType, EType> dictionary, Predicate<EType> match)
    {
        if (match == null)
        {
            throw new ArgumentNullException("match");
        }
        foreach (var pair in dictionary)
        {
            if (match(pair.Value))
            {
                // Returns the first match in the dictionary's enumeration order; null means no
                // value matched.
                return pair;
            }
        }
        return null;
    }

    public static List<T> Add<T>(this List<T> list, List<T> newList)
    {
        // A null or empty newList returns list as given, even when list is null; otherwise a null
        // list is replaced by a new one, so callers must use the return value.
        if (IsNullOrEmpty(newList))
        {
            return list;
        }
        if (list == null)
        {
            list = new List<T>();
        }
        foreach (var item in newList)
        {
            list.Add(item);
        }
        return list;
    }
}

/*
 * Adds a key search to Dictionary that calls the key's own Equals on every stored key, one by one.
 * The key must not be null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace System.Collections.Generic
{
    public static class DictionaryEX
    {
        public static bool ContainsEqualsKey<Tkey, Tvalue>(this Dictionary<Tkey, Tvalue> dict, Tkey key)
        {
            var keys = dict.Keys;
            foreach (var item in keys)
            {
                if (key.Equals(item))
                {
                    return true;
                }

            }
            return false;
        }
    }
}

/*
 * Provides a TryAdd extension for any IDictionary that inserts only absent keys.
 */
using System;
using System.Collections.Generic;

namespace NorriNo.Estensioni
{
    public static class CEstensioni
    {
        /// <summary>
        /// A duplicate key returns false and keeps the existing value; a null dictionary throws
        /// ArgumentNullException.
        /// </summary>
        public static bool TryAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary == null)
                throw new ArgumentNullException(nameof(dictionary));

            if (!dictionary.ContainsKey(key))
            {
                dictionary.Add(key, value);
                return true;
            }
            return false; // La chiave esisteva già, quindi non aggiunge nulla
        }

    }
}

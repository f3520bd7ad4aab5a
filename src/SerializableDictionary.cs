using System;
using System.Collections.Generic;

/// <summary>
/// A dictionary that is saved with the player data.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}

// Stand-in for com.spacepuppy.Collections.SerializableDictionaryBase: a plain Dictionary.
using System.Collections.Generic;

namespace com.spacepuppy.Collections
{
    public class SerializableDictionaryBase<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}

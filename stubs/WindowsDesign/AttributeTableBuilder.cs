// Stand-in for the designer host's library (Microsoft.Windows.Design): only the members that the
// design-time metadata assemblies (002, 009) and the designer's part (stubs/DesignTableExample) call.
using System;
using System.Collections.Generic;
using Microsoft.Windows.Design.Features;

namespace Microsoft.Windows.Design.Metadata
{
    /// <summary>Called when the designer first asks for a type's metadata.</summary>
    public delegate void AttributeCallback(AttributeCallbackBuilder builder);

    /// <summary>
    /// Collects, per type, the callbacks that give it attributes, and makes an AttributeTable of them.
    /// </summary>
    public class AttributeTableBuilder
    {
        private readonly Dictionary<Type, List<AttributeCallback>> callbacks = new Dictionary<Type, List<AttributeCallback>>();

        public void AddCallback(Type type, AttributeCallback callback)
        {
            List<AttributeCallback> list;
            if (!callbacks.TryGetValue(type, out list))
                callbacks[type] = list = new List<AttributeCallback>();
            list.Add(callback);
        }

        /// <summary>A table of the callbacks added so far; later additions don't change it.</summary>
        public AttributeTable CreateTable()
        {
            Dictionary<Type, List<AttributeCallback>> copy = new Dictionary<Type, List<AttributeCallback>>();
            foreach (KeyValuePair<Type, List<AttributeCallback>> pair in callbacks)
                copy[pair.Key] = new List<AttributeCallback>(pair.Value);
            return new AttributeTable(copy);
        }
    }
}

// Stand-in for the designer host's library (Microsoft.Windows.Design): only the members that the
// design-time metadata assemblies (002, 009) and the designer's part (stubs/DesignTableExample) call.
using System;
using System.Collections.Generic;
using Microsoft.Windows.Design.Features;

namespace Microsoft.Windows.Design.Metadata
{
    /// <summary>
    /// The metadata a design assembly gives: which attributes each type was given.
    /// The callbacks registered for a type run the first time the designer asks for that type.
    /// </summary>
    public sealed class AttributeTable
    {
        private readonly Dictionary<Type, List<AttributeCallback>> callbacks;
        private readonly Dictionary<Type, List<Attribute>> attributes = new Dictionary<Type, List<Attribute>>();

        internal AttributeTable(Dictionary<Type, List<AttributeCallback>> callbacks)
        {
            this.callbacks = callbacks;
        }

        /// <summary>The types that were given attributes, in the order they were added.</summary>
        public IEnumerable<Type> AttributedTypes
        {
            get { return callbacks.Keys; }
        }

        /// <summary>The attributes the table gives the type (none for a type it doesn't hold).</summary>
        public IEnumerable<Attribute> GetCustomAttributes(Type type)
        {
            List<Attribute> list;
            if (!attributes.TryGetValue(type, out list))
            {
                list = new List<Attribute>();
                List<AttributeCallback> typeCallbacks;
                if (callbacks.TryGetValue(type, out typeCallbacks))
                {
                    AttributeCallbackBuilder builder = new AttributeCallbackBuilder(list);
                    foreach (AttributeCallback callback in typeCallbacks)
                        callback(builder);
                }
                attributes[type] = list;
            }
            return list.AsReadOnly();
        }
    }
}

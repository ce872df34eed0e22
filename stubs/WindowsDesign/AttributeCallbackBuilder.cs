// Stand-in for the designer host's library (Microsoft.Windows.Design): only the members that the
// design-time metadata assemblies (002, 009) and the designer's part (stubs/DesignTableExample) call.
// It sits in the .Features namespace, which 002 imports and which would otherwise hold nothing it calls.
using System;
using System.Collections.Generic;

namespace Microsoft.Windows.Design.Features
{
    /// <summary>
    /// Handed to an AttributeCallback: adds attributes to the one type whose metadata is being built.
    /// </summary>
    public sealed class AttributeCallbackBuilder
    {
        private readonly List<Attribute> attributes;

        internal AttributeCallbackBuilder(List<Attribute> attributes)
        {
            this.attributes = attributes;
        }

        public void AddCustomAttributes(params Attribute[] attributes)
        {
            this.attributes.AddRange(attributes);
        }
    }
}

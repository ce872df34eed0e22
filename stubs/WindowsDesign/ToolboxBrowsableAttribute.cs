// Stand-in for the designer host's library (Microsoft.Windows.Design): only the members that the
// design-time metadata assemblies (002, 009) and the designer's part (stubs/DesignTableExample) call.
using System;

namespace Microsoft.Windows.Design
{
    /// <summary>Whether the designer shows a type in its toolbox.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ToolboxBrowsableAttribute : Attribute
    {
        public static readonly ToolboxBrowsableAttribute No = new ToolboxBrowsableAttribute(false);

        public ToolboxBrowsableAttribute(bool browsable)
        {
            Browsable = browsable;
        }

        public bool Browsable { get; private set; }
    }
}

namespace VallaNix.Design
{
    using System;
    using Microsoft.Windows.Design.Metadata;
    using System.ComponentModel;
    using Microsoft.Windows.Design;
    using System.Windows.Controls;

    /// <summary>
    /// This class registers the custom metadata for the controls in this assembly.
    /// </summary>
    internal class RegisterMetadata : IProvideAttributeTable
    {
        public AttributeTable AttributeTable
        {
            get
            {
                // generate the AttributeTable via CustomControlsAttributeTableBuilder
                var builder = new CustomControlsAttributeTableBuilder();
                // Builds a new table on every read of the property.
                return builder.CreateTable();
            }
        }
    }

    /// <summary>
    /// This class registers the AttributeTable Builder callback.
    /// The AttributeTable Builder callback is used to add attributes and
    /// other metadata to types.
    /// </summary>
    internal class CustomControlsAttributeTableBuilder : AttributeTableBuilder
    {
        public CustomControlsAttributeTableBuilder()
        {
            AddTypeAttributes(typeof(Planner), new DescriptionAttribute("BRIRENEX WPF Planner Control"));
            AddTypeAttributes(typeof(MonthPlanner), new DescriptionAttribute("BRIRENEX WPF MonthPlanner Control"));
            // Helper types are hidden from the toolbox so they cannot be dropped on a design
            // surface on their own.
            AddTypeAttributes(typeof(PlannerItem), ToolboxBrowsableAttribute.No);
            AddTypeAttributes(typeof(InternalRecurrency), ToolboxBrowsableAttribute.No);
        }

        /// <summary>
        /// Registers a callback rather than adding attributes directly, so the designer applies
        /// them to the type's metadata only when it asks for that type. The attribs array is
        /// captured by the lambda and reused on every call.
        /// </summary>
        void AddTypeAttributes(Type type, params Attribute[] attribs)
        {
            this.AddCallback(type, 
                builder => builder.AddCustomAttributes(attribs));
        }
    }
}

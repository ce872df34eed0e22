/*
 * Supplies design-time metadata for the control library. Each read of AttributeTable builds a new
 * table from a fresh builder. The builder's constructor attaches descriptions to the two planner
 * controls and hides the two other types from the toolbox.
 */
using System;
using System.ComponentModel;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Metadata;
namespace LannoVo.Design
{
    class RegisterMetadata : IProvideAttributeTable
    {
        public AttributeTable AttributeTable
        {
            get
            {
                // Nothing is cached, so each read repeats the registration.
                CustomControlsAttributeTableBuilder builder = new CustomControlsAttributeTableBuilder();
                return builder.CreateTable();
            }
        }
    }

    class CustomControlsAttributeTableBuilder : AttributeTableBuilder
    {
        public CustomControlsAttributeTableBuilder()
        {
            AddTypeAttributes(typeof(Planner), new DescriptionAttribute("BRIRENEX Silverlight Planner Control"));
            AddTypeAttributes(typeof(MonthPlanner), new DescriptionAttribute("BRIRENEX Silverlight MonthPlanner Control"));
            AddTypeAttributes(typeof(PlannerItem), ToolboxBrowsableAttribute.No);
            AddTypeAttributes(typeof(InternalRecurrency), ToolboxBrowsableAttribute.No);
        }


        /// <summary>
        /// Registration is deferred: the attributes are added only when the callback runs for that
        /// type.
        /// </summary>
        private void AddTypeAttributes(Type type, params Attribute[] attribs)
        {
            AddCallback(type, 
                builder => builder.AddCustomAttributes(attribs)); 
        }

    }
}

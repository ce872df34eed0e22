/*
 * Checks the metadata LannoVo.Design gives the designer: descriptions for both planner controls
 * and a toolbox-hiding attribute for two helper types.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Metadata;
using Xunit;

namespace ProjectTests
{
    public class DesignTests
    {
        // The designer's part for 002: find the IProvideAttributeTable class in LannoVo.Design and read AttributeTable.
        [Fact]
        public void LannoVoDesignDescribesPlannersAndHidesHelpersFromToolbox()
        {
            // Single fails the test when the assembly holds no provider class or more than one.
            Type provider = Assembly.Load("LannoVo.Design").GetTypes().Single(t => typeof(IProvideAttributeTable).IsAssignableFrom(t));
            // The true argument lets Activator use a non-public parameterless constructor.
            AttributeTable table = ((IProvideAttributeTable)Activator.CreateInstance(provider, true)).AttributeTable;

            // Each GetCustomAttributes call runs that type's callbacks on its first request;
            // Single also fails if an attribute kind was added twice.
            Assert.Equal("BRIRENEX Silverlight Planner Control", table.GetCustomAttributes(typeof(LannoVo.Planner)).OfType<DescriptionAttribute>().Single().Description);
            Assert.Equal("BRIRENEX Silverlight MonthPlanner Control", table.GetCustomAttributes(typeof(LannoVo.MonthPlanner)).OfType<DescriptionAttribute>().Single().Description);
            Assert.False(table.GetCustomAttributes(typeof(LannoVo.PlannerItem)).OfType<ToolboxBrowsableAttribute>().Single().Browsable);
            Assert.False(table.GetCustomAttributes(typeof(LannoVo.InternalRecurrency)).OfType<ToolboxBrowsableAttribute>().Single().Browsable);
        }
    }
}

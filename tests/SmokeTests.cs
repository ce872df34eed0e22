using System;
using System.Linq;
using System.Runtime.Serialization;
using Xunit;

namespace ProjectTests
{
    public class ContractTests
    {
        // The 007 client's item must match ElbeNo.Web's data contract on the wire.
        [Fact]
        public void ElbeNoItemContractKeepsItsWireName()
        {
            var contract = (DataContractAttribute)Attribute.GetCustomAttribute(
                typeof(ElbeNo.DataServiceReference.SLPlannerItem), typeof(DataContractAttribute));
            Assert.Equal("http://schemas.datacontract.org/2004/07/ElbeNo.Web", contract.Namespace);
        }
    }
}

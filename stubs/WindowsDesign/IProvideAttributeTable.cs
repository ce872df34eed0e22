// Stand-in for the designer host's library (Microsoft.Windows.Design): only the members that the
// design-time metadata assemblies (002, 009) and the designer's part (stubs/DesignTableExample) call.
namespace Microsoft.Windows.Design.Metadata
{
    /// <summary>
    /// Implemented by the class in a design assembly that hands the designer its metadata.
    /// </summary>
    public interface IProvideAttributeTable
    {
        AttributeTable AttributeTable { get; }
    }
}

// Stand-in for Telerik UI for WPF's filter operators.
namespace Telerik.Windows.Data
{
    public enum FilterOperator
    {
        IsEqualTo,
        Contains
    }
}

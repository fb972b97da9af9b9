/*
 * Three scopes numbered 0 to 2: Datatable, Product, Equipment.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public enum ProductTypePropertyScopeType
    {
        Datatable,
        Product,
        Equipment
    }
}

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities
{
    /// <summary>
    /// One name an expression can refer to. A Child makes a dotted path: Name "Location" with
    /// Child "City" is "Location.City", written "[Location.City]" in an expression.
    /// </summary>
    public class IntellisenseItem
    {
        public string Name { get; set; }
        public IntellisenseItem Child { get; set; }
        public object ObjectReference { get; set; }

        public string FullName => Child == null ? Name : Name + "." + Child.FullName;

        public string IntellisenceName => "[" + FullName + "]";
    }
}

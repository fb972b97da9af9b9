namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    /// <summary>
    /// One condition of a product search: the property compared, the operator (==, !=, &gt;, &gt;=,
    /// &lt;, &lt;=, contains) and the value as text.
    /// </summary>
    public class SystemConfigurationTopDownSearch
    {
        public string PropertyName { get; set; }
        public string Operator { get; set; }
        public string Value { get; set; }
    }
}

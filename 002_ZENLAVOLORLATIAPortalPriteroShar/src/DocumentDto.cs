namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class DocumentDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}

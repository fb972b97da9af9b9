// Stand-in for the portal's backend API server: what a channel's checkers note on a submittal's documents.
namespace PortalApi
{
    public partial class Store
    {
        /// <summary>
        /// Document id to the notes given in the admin view's document editor.
        /// </summary>
        public Dictionary<string, string> DocumentNotes { get; set; } = new Dictionary<string, string>();
    }
}

/*
 * Holds one menu entry's text, URL and icon; Items nests child entries into a tree.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    public class MenuModel
    {
        public string Text { get; set; }
        public string Url { get; set; }
        public string Icon { get; set; }

        public List<MenuModel> Items { get; set; }
    }
}

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    public static class ListExtensions
    {
        /// <summary>
        /// Adds the item unless it is null or the list already holds it.
        /// </summary>
        public static void AddIfNotExists<T>(this List<T> list, T item)
        {
            if (item != null && !list.Contains(item))
            {
                list.Add(item);
            }
        }

        public static void AddIfNotExists<T>(this List<T> list, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                list.AddIfNotExists(item);
            }
        }
    }
}

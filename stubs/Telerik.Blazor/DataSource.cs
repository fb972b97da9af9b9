// Stand-in for Telerik UI for Blazor, written from this project's callers.
using System.Collections;
using Telerik.DataSource;

namespace Telerik.DataSource
{
    public enum FilterOperator { Contains }

    public interface IFilterDescriptor
    {
        /// <summary>
        /// Whether an item passes this filter.
        /// </summary>
        internal bool Matches(object item);
    }

    /// <summary>
    /// A filter on one member: <c>Contains</c> compares text without regard to case.
    /// </summary>
    public class FilterDescriptor : IFilterDescriptor
    {
        public FilterDescriptor(string member, FilterOperator filterOperator, object value)
        {
            Member = member;
            Operator = filterOperator;
            Value = value;
        }

        public string Member { get; set; }

        public FilterOperator Operator { get; set; }

        public object Value { get; set; }

        bool IFilterDescriptor.Matches(object item)
        {
            var memberValue = item?.GetType().GetProperty(Member)?.GetValue(item)?.ToString() ?? string.Empty;
            return memberValue.Contains(Value?.ToString() ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }
    }

    public class DataSourceRequest
    {
        public IList<IFilterDescriptor> Filters { get; set; } = new List<IFilterDescriptor>();
    }

    public class DataSourceResult
    {
        public IEnumerable Data { get; set; }
    }
}

namespace Telerik.DataSource.Extensions
{
    public static class QueryableExtensions
    {
        /// <summary>
        /// The items that pass every filter of the request, as a <see cref="List{T}"/>.
        /// </summary>
        public static DataSourceResult ToDataSourceResult<T>(this IEnumerable<T> source, DataSourceRequest request)
        {
            var filters = request?.Filters ?? new List<IFilterDescriptor>();
            return new DataSourceResult { Data = source.Where(item => filters.All(filter => filter.Matches(item))).ToList() };
        }
    }
}

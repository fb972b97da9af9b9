// Stand-in for Telerik UI for Blazor, written from this project's callers.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components.Common.Charts.Series;

namespace Telerik.Blazor.Components
{
    /// <summary>
    /// These args are always empty here. Telerik's click args carry the clicked point, such as its
    /// series name, category, value and data item.
    /// </summary>
    public class ChartSeriesClickEventArgs
    {
    }

    /// <summary>
    /// Context of a chart tooltip template; the point itself is a <see cref="ChartSeriesPoint"/>.
    /// </summary>
    public class ChartSeriesTooltipTemplateContext
    {
    }

    /// <summary>
    /// The chart stands in as a table: the title, the category names, then one row per visible
    /// series with its name and the value (Field, or the item itself) of each data item. Clicking
    /// a series row raises <see cref="OnSeriesClick"/>.
    /// </summary>
    public class TelerikChart : TelerikComponentBase, ITelerikParent
    {
        private readonly ChildList _parts;

        public TelerikChart()
        {
            _parts = new ChildList(StateHasChanged);
        }

        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public string Class { get; set; }

        [Parameter] public string Height { get; set; }

        [Parameter] public EventCallback<ChartSeriesClickEventArgs> OnSeriesClick { get; set; }

        [Parameter] public string Width { get; set; }

        public void AddChild(object child) => _parts.Add(child);

        public void RemoveChild(object child) => _parts.Remove(child);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<TelerikChart>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(0, ChildContent);
                content.OpenComponent<RenderHost>(1);
                content.AddAttribute(2, "Content", (RenderFragment)RenderChart);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderChart(RenderTreeBuilder builder)
        {
            var title = _parts.Of<ChartTitle>().FirstOrDefault()?.Text;
            var categories = _parts.Of<ChartCategoryAxis>().FirstOrDefault()?.Categories;
            var chartTooltip = _parts.Of<ChartTooltip>().FirstOrDefault();
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", Css("k-chart", Class));
            builder.AddAttribute(2, "style", Css(Style("width", Width), Style("height", Height)));
            builder.OpenElement(3, "table");
            builder.AddAttribute(4, "class", "k-chart-table");
            if (title != null)
            {
                builder.OpenElement(5, "caption");
                builder.AddContent(6, title);
                builder.CloseElement();
            }

            if (categories != null)
            {
                builder.OpenElement(7, "tr");
                builder.OpenElement(8, "th");
                builder.CloseElement();
                foreach (var category in categories)
                {
                    builder.OpenElement(9, "th");
                    builder.AddContent(10, FormatValue(category));
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            foreach (var series in _parts.Of<ChartSeries>().Where(s => s.Visible != false))
            {
                var tooltip = series.Tooltip ?? chartTooltip?.Template;
                builder.OpenElement(11, "tr");
                builder.AddAttribute(12, "class", "k-chart-series k-chart-" + (series.Type ?? ChartSeriesType.Column).ToString().ToLowerInvariant());
                // Clicking anywhere in the row raises the event, with no data about which value
                // was clicked.
                builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSeriesClick.InvokeAsync(new ChartSeriesClickEventArgs())));
                builder.OpenElement(14, "th");
                builder.AddContent(15, series.Name);
                builder.CloseElement();
                foreach (var item in series.Data ?? Enumerable.Empty<object>())
                {
                    builder.OpenElement(16, "td");
                    if (series.CategoryField != null)
                    {
                        builder.OpenElement(17, "span");
                        builder.AddAttribute(18, "class", "k-chart-category");
                        builder.AddContent(19, FormatValue(ReadField(item, series.CategoryField)));
                        builder.CloseElement();
                        builder.AddContent(20, ": ");
                    }

                    builder.AddContent(21, FormatValue(item == null || item is string || item.GetType().IsPrimitive || item is decimal ? item : ReadField(item, series.Field)));
                    if (tooltip != null)
                    {
                        builder.OpenElement(22, "span");
                        builder.AddAttribute(23, "class", "k-tooltip");
                        builder.AddContent(24, tooltip(new ChartSeriesPoint { DataItem = item }));
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A chart tag that only holds settings and its child tags.
    /// </summary>
    public abstract class ChartContainerBase : TelerikChildComponent<TelerikChart>
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class ChartTitle : TelerikChildComponent<TelerikChart>
    {
        [Parameter] public string Text { get; set; }
    }

    public class ChartTooltip : TelerikChildComponent<TelerikChart>
    {
        /// <summary>
        /// Chart-level settings other than Template are not read, so the template is shown beside
        /// every value that has no series tooltip. Telerik's Visible setting decides whether chart
        /// tooltips appear at all, and they show only on hover.
        /// </summary>
        [Parameter] public RenderFragment<ChartSeriesTooltipTemplateContext> Template { get; set; }

        [Parameter] public bool? Visible { get; set; }
    }

    /// <summary>
    /// These legend settings are kept but never read, so no legend is drawn. Telerik draws the
    /// legend from them.
    /// </summary>
    public class ChartLegend : ChartContainerBase
    {
        [Parameter] public ChartLegendOrientation? Orientation { get; set; }

        [Parameter] public ChartLegendPosition? Position { get; set; }

        [Parameter] public bool? Visible { get; set; }

        [Parameter] public double? Width { get; set; }
    }

    public class ChartLegendLabels : TelerikChildComponent<TelerikChart>
    {
        [Parameter] public string Color { get; set; }
    }

    public class ChartSeriesItems : ChartContainerBase
    {
    }

    /// <summary>
    /// One data series. Its content may hold a <see cref="ChartSeriesTooltip"/>, whose template
    /// the chart shows beside each value.
    /// </summary>
    public class ChartSeries : ChartContainerBase
    {
        [Parameter] public bool? AutoFit { get; set; }

        [Parameter] public string CategoryField { get; set; }

        [Parameter] public IEnumerable<object> Data { get; set; }

        [Parameter] public string Field { get; set; }

        [Parameter] public string Name { get; set; }

        [Parameter] public ChartSeriesType? Type { get; set; }

        [Parameter] public bool? Visible { get; set; }

        internal RenderFragment<ChartSeriesTooltipTemplateContext> Tooltip { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<ChartSeries>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
        }
    }

    public class ChartSeriesTooltip : TelerikComponentBase
    {
        [CascadingParameter] private ChartSeries Series { get; set; }

        [Parameter] public RenderFragment<ChartSeriesTooltipTemplateContext> Template { get; set; }

        [Parameter] public bool? Visible { get; set; }

        protected override void OnParametersSet()
        {
            if (Series != null)
            {
                Series.Tooltip = Visible == false ? null : Template;
            }
        }
    }

    /// <summary>
    /// Label settings are not read, so no labels are drawn on the points.
    /// </summary>
    public class ChartSeriesLabels : TelerikChildComponent<TelerikChart>
    {
        [Parameter] public string Background { get; set; }

        [Parameter] public string Color { get; set; }

        [Parameter] public ChartSeriesLabelsPosition? Position { get; set; }

        [Parameter] public string Template { get; set; }

        [Parameter] public bool? Visible { get; set; }
    }

    /// <summary>
    /// Enabled is not read, so series are never stacked. Each series still gets its own table row.
    /// </summary>
    public class ChartSeriesStack : TelerikChildComponent<TelerikChart>
    {
        [Parameter] public bool Enabled { get; set; }
    }

    public class ChartCategoryAxes : ChartContainerBase
    {
    }

    public class ChartCategoryAxis : ChartContainerBase
    {
        /// <summary>
        /// Only the categories are used, to head the table columns. Colors and labels on the axes
        /// have no effect.
        /// </summary>
        [Parameter] public object[] Categories { get; set; }

        [Parameter] public string Color { get; set; }
    }

    public class ChartCategoryAxisLabels : ChartContainerBase
    {
        [Parameter] public string Color { get; set; }
    }

    public class ChartCategoryAxisLabelsRotation : TelerikChildComponent<TelerikChart>
    {
        [Parameter] public double? Angle { get; set; }
    }

    public class ChartValueAxes : ChartContainerBase
    {
    }

    public class ChartValueAxis : ChartContainerBase
    {
        [Parameter] public string Color { get; set; }
    }

    public class ChartValueAxisLabels : TelerikChildComponent<TelerikChart>
    {
        [Parameter] public string Color { get; set; }
    }
}

namespace Telerik.Blazor.Components.Common.Charts.Series
{
    /// <summary>
    /// A data point handed to tooltip templates.
    /// </summary>
    public class ChartSeriesPoint : ChartSeriesTooltipTemplateContext
    {
        public object DataItem { get; set; }
    }
}

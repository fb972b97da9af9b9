/*
 * Edits an equation in a textarea and offers autocomplete suggestions through JavaScript interop.
 * Each input or change event stores the text and finds its last bracketed or quoted token. When
 * that token changes and names an enum-typed input among IntellisenseItems, the suggestions become
 * that input's quoted options; otherwise they are the static items plus all intellisense names.
 * The rebuilt list goes into the textarea's data-list attribute, and a 100 ms timer later calls a
 * JS function: the first elapse runs the initial load, later ones pass the new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;
using System.Timers;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Views
{
public class EquationBuilder : ComponentBase
{
    #region Properties
    #region Public
    [Parameter]
    public List<IntellisenseItem> IntellisenseItems { get; set; }
    [Parameter]
    public List<string> StaticItems { get; set; } = new();
    [Parameter]
    public string Equation { get; set; }
    [Parameter]
    public bool IntellisenseNeedsRefresh
    {
        get
        {
            return _intellisenseNeedsRefresh;
        }
        // Setting true re-reads the last token from Equation and rebuilds the suggestion list;
        // setting false does nothing.
        set
        {
            if (value)
            {
                UpdateLastIntellisenseItem();
                LoadIntellisense();
            }
        }
    }
    [Parameter]
    public int Rows { get; set; } = 10;
    [Parameter]
    public EventCallback<string> Finished { get; set; }
    #endregion
    #region Private
    private bool _intellisenseNeedsRefresh;
    /// <summary>
    /// The constant interval can be used here although it is declared below, because constants do
    /// not depend on field initialization order.
    /// </summary>
    private System.Timers.Timer LoadEquationControlTimer = new System.Timers.Timer(_loadEquationControlTimerTime);
    /// <summary>
    /// Set when a load is requested and cleared by the elapse handler, so an elapse with no pending
    /// request makes no JS call.
    /// </summary>
    private bool LoadEquationControlTimerStarted { get; set; }
    /// <summary>
    /// Separates the single initial JS load from the later update calls.
    /// </summary>
    private bool InitialLoadComplete { get; set; }
    private const int _loadEquationControlTimerTime = 100;
    /// <summary>
    /// Quoted options of the enum input named by the last token; while non-empty, they replace the
    /// intellisense names in the list.
    /// </summary>
    private List<string> EnumerationItems { get; set; } = new List<string>();
    /// <summary>
    /// Suggestion string bound to the textarea's data-list attribute, with each entry prefixed by
    /// ",, ".
    /// </summary>
    private string Options { get; set; }
    private string _lastIntellisenseItem = string.Empty;
    private string LastIntellisenseItem
    {
        get
        {
            return _lastIntellisenseItem;
        }
        set
        {
            if (_lastIntellisenseItem != value)
            {
                var enumOptions = new List<string>();
                // The token keeps its brackets or quotes, so it matches only an item whose name is
                // written exactly the same way.
                var intellisenseItem = IntellisenseItems?.FirstOrDefault(x => x.IntellisenceName == value);
                if (intellisenseItem is { ObjectReference: { } })
                {
                    // Each reference type is tried in turn and the first enum match wins; an
                    // EvaluationInputDto that is not Enum falls through to casts that yield null.
                    if (intellisenseItem.ObjectReference is EvaluationInputDto evaluationInput && evaluationInput.Type == EvaluationInputTypeDto.Enum)
                    {
                        evaluationInput.Options.ForEach(x => enumOptions.Add("\"" + x + "\""));
                    }
                    else
                    {
                        var applicationInput = intellisenseItem.ObjectReference as ApplicationInputDto;
                        if (applicationInput is { Type: InputValueType.Enum })
                        {
                            applicationInput.Options.ForEach(x => enumOptions.Add("\"" + x + "\""));
                        }
                        else
                        {
                            var virtualIncentiveInput = intellisenseItem.ObjectReference as VirtualIncentiveInputDto;
                            if (virtualIncentiveInput != null
                                && virtualIncentiveInput.DataType.ToLower() == InputValueType.Enum.ToString().ToLower())
                            {
                                virtualIncentiveInput.InputOptionMappings.ForEach(
                                    x => enumOptions.Add("\"" + x.Option + "\""));
                            }
                            else
                            {
                                var accountPropertyDefinition =
                                    intellisenseItem.ObjectReference as AccountPropertyDefinitionDto;
                                if (accountPropertyDefinition is { DataType: PropertyDataType.Enum })
                                {
                                    accountPropertyDefinition.Options.ForEach(x => enumOptions.Add("\"" + x + "\""));
                                }
                                else
                                {
                                    // No type check applies here: any EnumInputFormComponentDto
                                    // contributes its options.
                                    var enumInput = intellisenseItem.ObjectReference as EnumInputFormComponentDto;
                                    enumInput?.Options.ForEach(x => enumOptions.Add("\"" + x + "\""));
                                }
                            }
                        }
                    }
                }

                // When nothing matched, the list is empty, so LoadIntellisense falls back to the
                // intellisense names.
                EnumerationItems = enumOptions;
                LoadIntellisense();
            }

            _lastIntellisenseItem = value;
        }
    }
    [Inject]
    private IJSRuntime JsInterop { get; set; }
    #endregion
    #endregion
    #region Methods
    #region Protected
    /// <summary>
    /// Sequence numbers are fixed constants, so Blazor's diffing can match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row form-group");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-12");
        builder.OpenElement(4, "textarea");
        builder.AddAttribute(5, "rows", Rows);
        builder.AddAttribute(6, "data-list", Options);
        // data-list, data-multiple and data-minchars are read by the Awesomplete widget that the
        // JS functions set up on this textarea.
        builder.AddAttribute(7, "data-multiple");
        builder.AddAttribute(8, "data-minchars", "1");
        builder.AddAttribute(9, "style", "width:800px;");
        builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, InputChanged));
        // Both input and change events go to the same handler, so every keystroke updates Equation
        // and the token lookup.
        builder.AddAttribute(11, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, InputChanged));
        // The current equation is the textarea's initial text.
        builder.AddContent(12, Equation);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(13, "\r\n\r\n");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "row form-group");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "col-12");
        builder.OpenComponent<TelerikButton>(18);
        // Save reports the text as last typed.
        builder.AddAttribute(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(SaveClicked)));
        builder.AddAttribute(20, "ChildContent", (RenderFragment)(content => content.AddContent(21, "Save")));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }
    #endregion
    #region Private
    /// <summary>
    /// Builds the string by appending ",, " before every entry, e.g. static items + and - with
    /// names A and B give ",, +,, -,, A,, B".
    /// </summary>
    private void LoadIntellisense()
    {
        var options = string.Empty;
        StaticItems.ForEach(x => options = options + ",, " + x);
        if (EnumerationItems.Any())
        {
            EnumerationItems.ForEach(x => options = options + ",, " + x);
        }
        else if (IntellisenseItems?.Any() == true)
        {
            IntellisenseItems.ForEach(x => options = options + ",, " + x.IntellisenceName);
        }

        Options = options;

        // The handler is attached only while the timer is not running.
        if (!LoadEquationControlTimer.Enabled)
        {
            LoadEquationControlTimer.Enabled = true;
            LoadEquationControlTimer.Elapsed += OnEquationControllerTimerEvent;
        }

        // The JS call happens on the next elapse, not here.
        LoadEquationControlTimer.Start();
        LoadEquationControlTimerStarted = true;
    }

    private void OnEquationControllerTimerEvent(Object source, ElapsedEventArgs e)
    {
        // An elapse after the request was already served does nothing but stop the timer.
        if (LoadEquationControlTimerStarted)
        {
            if (InitialLoadComplete)
            {
                LoadEquationIntellisense();
            }
            else
            {
                // The first request loads the widget with no arguments; only later requests send
                // the new list.
                InitialEquationIntellisenseLoad();

                InitialLoadComplete = true;
            }

            LoadEquationControlTimerStarted = false;
        }

        // Stopped after each elapse, so one pending request leads to one JS call.
        LoadEquationControlTimer.Stop();
    }

    private async void LoadEquationIntellisense()
    {
        // Sends the rebuilt suggestion string to the already loaded widget.
        await JsInterop.InvokeVoidAsync("loadTextAreaAwesomplete_Updated", Options);
    }

    private async void InitialEquationIntellisenseLoad()
    {
        await JsInterop.InvokeVoidAsync("loadTextAreaAwesomplete", Array.Empty<object>());
    }

    private Task SaveClicked()
    {
        return Finished.InvokeAsync(Equation);
    }

    /// <summary>
    /// Stores the raw value and then re-reads the last token, which may switch the suggestion list.
    /// </summary>
    private void InputChanged(ChangeEventArgs args)
    {
        Equation = args.Value.ToString();
        UpdateLastIntellisenseItem();
    }

    /// <summary>
    /// Picks whichever of the last bracketed span and the last quoted string starts later; if
    /// neither is found, LastIntellisenseItem keeps its old value.
    /// </summary>
    private void UpdateLastIntellisenseItem()
    {
        if (string.IsNullOrEmpty(Equation))
        {
            LastIntellisenseItem = string.Empty;
            return;
        }

        var lastBracketedItem = string.Empty;
        var lastQuotedItem = string.Empty;
        if (!string.IsNullOrEmpty(Equation) && Equation.Contains('[') && Equation.Contains(']'))
        {
            try
            {
                // Takes the span from the last '[' through the last ']', e.g. "a[x] + [y]" gives
                // "[y]". If the last ']' comes before the last '[', as in "[x] + [y", the length
                // is negative, Substring throws and lastBracketedItem stays empty.
                lastBracketedItem = Equation.Substring(Equation.LastIndexOf("["), Equation.LastIndexOf("]") - Equation.LastIndexOf("[") + 1);
            }
            catch
            {
            }
        }

        // Needs at least two quote characters, so an opening quote alone yields no quoted item.
        if (!string.IsNullOrEmpty(Equation) && Equation.Contains('\"') && Equation.Length - Equation.Replace("\"", "").Length > 1)
        {
            try
            {
                // For x == "Red", the text before the last quote is x == "Red, its last quote
                // starts "Red, and adding a quote gives "Red".
                lastQuotedItem = Equation.Substring(0, Equation.LastIndexOf('\"'));
                lastQuotedItem = lastQuotedItem.Substring(lastQuotedItem.LastIndexOf("\"")) + "\"";
            }
            catch
            {
            }
        }

        if (!string.IsNullOrEmpty(lastBracketedItem) && !string.IsNullOrEmpty(lastQuotedItem))
        {
            // compare to see which is closer to the end of the equation
            var bracketedItemIndex = Equation.LastIndexOf(lastBracketedItem);
            var quotedItemIndex = Equation.LastIndexOf(lastQuotedItem);

            // For [Color] == "Red", the bracket starts at 0 and the quote at 11, so the quoted
            // value wins and the list reverts to names unless an item is named "Red".
            if (bracketedItemIndex > quotedItemIndex)
            {
                LastIntellisenseItem = lastBracketedItem;
            }
            else
            {
                LastIntellisenseItem = lastQuotedItem;
            }
        }
        else if (!string.IsNullOrEmpty(lastBracketedItem))
        {
            LastIntellisenseItem = lastBracketedItem;
        }
        else if (!string.IsNullOrEmpty(lastQuotedItem))
        {
            LastIntellisenseItem = lastQuotedItem;
        }
    }
    #endregion
    #endregion
}
}

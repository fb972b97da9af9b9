/*
 * Builds, by hand with a RenderTreeBuilder, the editor form for one workflow step action of the
 * ProjectWorkflow component, and handles its type switch, its notification recipients and its
 * save. RenderActionEditor always renders the name and action-type rows, then fields that depend
 * on the runtime type of SelectedEventAction, then any error text and the Save and Cancel buttons.
 * Each input writes straight into SelectedEventAction or a component field through its
 * ValueChanged callback, so the object is edited in place while the form is open. Choosing a type
 * runs OnEventActionTypeChanged, which swaps SelectedEventAction for a DTO of the matching class.
 * SaveEventAction validates by SelectedActionType and, on success, puts the action into the
 * current step's Actions list and hides the editor.
 */
#region Using directives

using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

#endregion

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow;

public partial class ProjectWorkflow : ComponentBase
{
    #region ActionEditorView

    /// <summary>
    /// Icon values for the toolbar's add button and for each row's remove command; both are
    /// read-only statics shared by every instance of the component.
    /// </summary>
    private static readonly FontIcon AddTeamMemberIcon = (FontIcon)141;

    private static readonly FontIcon RemoveTeamMemberIcon = (FontIcon)123;

    /// <summary>
    /// Renders the form in three parts, in order: the name and type rows, which are always shown;
    /// then rows for the action's concrete type, chosen by exact GetType() match, so a subclass of
    /// one of the three DTOs gets none; then the error label and the Save and Cancel buttons. It
    /// runs again on each render, so a change to SelectedEventAction, SelectedActionType or a
    /// notification's UserScope shows or hides rows on the next pass.
    /// </summary>
    private void RenderActionEditor(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals per call site so that diffing can match frames
        // between renders. Each block uses its own range (0, 10, 30, 50, 90 and so on), so a new
        // element needs an unused number and existing ones should not be renumbered.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-group row");
        builder.AddMarkupContent(2, "<div class=\"col-3\">Name</div>");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "col-9");
        builder.OpenComponent<TelerikTextBox>(5);
        // Value, ValueChanged and ValueExpression together form the two-way binding that
        // @bind-Value would produce: the callback stores the typed text in
        // SelectedEventActionName, and ValueExpression names that member for the component.
        builder.AddAttribute(6, "Value", SelectedEventActionName);
        builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedEventActionName = value));
        builder.AddAttribute(8, "ValueExpression", (Expression<Func<string>>)(() => SelectedEventActionName));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "form-group row");
        builder.AddMarkupContent(12, "<div class=\"col-3\">Action Type</div>");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "col-9");
        builder.OpenComponent<TelerikDropDownList<string, string>>(15);
        builder.AddAttribute(16, "Data", AvailableEventActions);
        // OnChange runs OnEventActionTypeChanged, which switches on SelectedActionType, the value
        // stored by the ValueChanged callback below.
        builder.AddAttribute(17, "OnChange", EventCallback.Factory.Create<object>(this, OnEventActionTypeChanged));
        // The type can be changed only while the action has no Id. Once SelectedEventAction has a
        // non-empty Id the dropdown is disabled; with no selected action at all it is enabled.
        builder.AddAttribute(18, "Enabled", string.IsNullOrEmpty(SelectedEventAction?.Id));
        builder.AddAttribute(19, "Value", SelectedActionType);
        builder.AddAttribute(20, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedActionType = value));
        builder.AddAttribute(21, "ValueExpression", (Expression<Func<string>>)(() => SelectedActionType));
        // Lets the popup size itself to its items instead of using a fixed height; the same
        // settings fragment is repeated for the other dropdowns.
        builder.AddAttribute(22, "DropDownListSettings", (RenderFragment)(settings =>
        {
            settings.OpenComponent<DropDownListPopupSettings>(23);
            settings.AddAttribute(24, "Height", "auto");
            settings.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // With no selected action, only the name, type, error and button rows appear.
        if (SelectedEventAction != null)
        {
            if (SelectedEventAction.GetType() == typeof(NotificationStepActionDto))
            {
                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "form-group row");
                builder.AddMarkupContent(32, "<div class=\"col-3\">User Scope</div>");
                builder.OpenElement(33, "div");
                builder.AddAttribute(34, "class", "col-9");
                // Shows each scope's Key as the label and binds its Value, so UserScope receives
                // the ProcessUserAccessScopeDto itself.
                builder.OpenComponent<TelerikDropDownList<KeyValuePair<string, ProcessUserAccessScopeDto>, ProcessUserAccessScopeDto>>(35);
                builder.AddAttribute(36, "Data", NotificationActionUserScopes);
                builder.AddAttribute(37, "TextField", "Key");
                builder.AddAttribute(38, "ValueField", "Value");
                builder.AddAttribute(39, "Value", (SelectedEventAction as NotificationStepActionDto).UserScope);
                builder.AddAttribute(40, "ValueChanged", EventCallback.Factory.Create<ProcessUserAccessScopeDto>(this, value => (SelectedEventAction as NotificationStepActionDto).UserScope = value));
                builder.AddAttribute(41, "ValueExpression", (Expression<Func<ProcessUserAccessScopeDto>>)(() => (SelectedEventAction as NotificationStepActionDto).UserScope));
                builder.AddAttribute(42, "DropDownListSettings", (RenderFragment)(settings =>
                {
                    settings.OpenComponent<DropDownListPopupSettings>(43);
                    settings.AddAttribute(44, "Height", "auto");
                    settings.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                // The recipients grid appears only for the ProgramTeamMembers scope. Picking
                // another scope hides it on the next render, but nothing here clears
                // ProgramTeamMembersToNotify.
                if ((SelectedEventAction as NotificationStepActionDto).UserScope == ProcessUserAccessScopeDto.ProgramTeamMembers)
                {
                    builder.OpenElement(50, "div");
                    builder.AddAttribute(51, "class", "form-group row");
                    builder.AddMarkupContent(52, "<div class=\"col-3\">Program Team Members to Notify</div>");
                    builder.OpenElement(53, "div");
                    builder.AddAttribute(54, "class", "col-9");
                    builder.OpenComponent<TelerikGrid<string>>(55);
                    // The grid's rows are the strings in ProgramTeamMembersToNotify;
                    // AddNewTeamMemberToNotify and RemoveTeamMemberToNotify change that same list.
                    builder.AddAttribute(56, "Data", (SelectedEventAction as NotificationStepActionDto).ProgramTeamMembersToNotify);
                    // The toolbar pairs a box bound to NewTeamMemberName with a button that runs
                    // AddNewTeamMemberToNotify, which reads that field and then clears it.
                    builder.AddAttribute(57, "GridToolBarTemplate", (RenderFragment)(toolBar =>
                    {
                        toolBar.OpenComponent<TelerikTextBox>(58);
                        toolBar.AddAttribute(59, "Value", NewTeamMemberName);
                        toolBar.AddAttribute(60, "ValueChanged", EventCallback.Factory.Create<string>(this, value => NewTeamMemberName = value));
                        toolBar.AddAttribute(61, "ValueExpression", (Expression<Func<string>>)(() => NewTeamMemberName));
                        toolBar.CloseComponent();
                        toolBar.OpenComponent<TelerikButton>(62);
                        toolBar.AddAttribute(63, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewTeamMemberToNotify));
                        toolBar.AddAttribute(64, "Icon", (object)AddTeamMemberIcon);
                        toolBar.AddAttribute(65, "ChildContent", (RenderFragment)(content => content.AddContent(66, "Add Team Member")));
                        toolBar.CloseComponent();
                    }));
                    builder.AddAttribute(67, "GridColumns", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<GridColumn>(68);
                        columns.AddAttribute(69, "Title", "Email");
                        // Each row item is a plain string, so the template casts the context and
                        // writes it as the cell text.
                        columns.AddAttribute(70, "Template", (RenderFragment<object>)(context => cell => cell.AddContent(71, context as string)));
                        columns.CloseComponent();
                        columns.OpenComponent<GridCommandColumn>(72);
                        columns.AddAttribute(73, "Title", "");
                        columns.AddAttribute(74, "Width", "55px");
                        // Each row gets one command button, whose click goes to
                        // RemoveTeamMemberToNotify with that row's string as args.Item.
                        columns.AddAttribute(75, "ChildContent", (RenderFragment<object>)(context => commands =>
                        {
                            commands.OpenComponent<GridCommandButton>(76);
                            commands.AddAttribute(77, "Command", "RemoveTeamMember");
                            commands.AddAttribute(78, "Icon", (object)RemoveTeamMemberIcon);
                            commands.AddAttribute(79, "ShowInEdit", false);
                            commands.AddAttribute(80, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RemoveTeamMemberToNotify));
                            commands.AddAttribute(81, "Title", "Remove Team Member");
                            commands.CloseComponent();
                        }));
                        columns.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.OpenElement(90, "div");
                builder.AddAttribute(91, "class", "form-group row");
                builder.AddMarkupContent(92, "<div class=\"col-3\">Subject</div>");
                builder.OpenElement(93, "div");
                builder.AddAttribute(94, "class", "col-9");
                builder.OpenComponent<TelerikTextBox>(95);
                // Subject, plain message and rich message are bound directly on the notification
                // DTO. SaveEventAction requires only that one of the two messages has
                // non-whitespace text, and it does not check Subject.
                builder.AddAttribute(96, "Value", (SelectedEventAction as NotificationStepActionDto).Subject);
                builder.AddAttribute(97, "ValueChanged", EventCallback.Factory.Create<string>(this, value => (SelectedEventAction as NotificationStepActionDto).Subject = value));
                builder.AddAttribute(98, "ValueExpression", (Expression<Func<string>>)(() => (SelectedEventAction as NotificationStepActionDto).Subject));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(100, "div");
                builder.AddAttribute(101, "class", "form-group row");
                builder.AddMarkupContent(102, "<div class=\"col-3\">Plain Message</div>");
                builder.OpenElement(103, "div");
                builder.AddAttribute(104, "class", "col-9");
                builder.OpenComponent<TelerikTextArea>(105);
                builder.AddAttribute(106, "Value", (SelectedEventAction as NotificationStepActionDto).PlainMessage);
                builder.AddAttribute(107, "ValueChanged", EventCallback.Factory.Create<string>(this, value => (SelectedEventAction as NotificationStepActionDto).PlainMessage = value));
                builder.AddAttribute(108, "ValueExpression", (Expression<Func<string>>)(() => (SelectedEventAction as NotificationStepActionDto).PlainMessage));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(110, "div");
                builder.AddAttribute(111, "class", "form-group row");
                builder.AddMarkupContent(112, "<div class=\"col-3\">Rich Message</div>");
                builder.OpenElement(113, "div");
                builder.AddAttribute(114, "class", "col-9");
                builder.OpenComponent<TelerikTextArea>(115);
                builder.AddAttribute(116, "Value", (SelectedEventAction as NotificationStepActionDto).RichMessage);
                builder.AddAttribute(117, "ValueChanged", EventCallback.Factory.Create<string>(this, value => (SelectedEventAction as NotificationStepActionDto).RichMessage = value));
                builder.AddAttribute(118, "ValueExpression", (Expression<Func<string>>)(() => (SelectedEventAction as NotificationStepActionDto).RichMessage));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (SelectedEventAction.GetType() == typeof(SetSubmittalPropertyStepActionDto))
            {
                builder.OpenElement(130, "div");
                builder.AddAttribute(131, "class", "row form-group");
                builder.AddMarkupContent(132, "<div class=\"col-3\">Submittal Property</div>");
                builder.OpenElement(133, "div");
                builder.AddAttribute(134, "class", "col-9");
                builder.OpenComponent<TelerikDropDownList<EvaluationInputDto, string>>(135);
                // Lists Channel.SubmittalProperties, showing FriendlyName and storing Name.
                // SubmittalProperty therefore holds the property's Name, which the lookups below
                // and in SaveEventAction match against.
                builder.AddAttribute(136, "Data", Channel.SubmittalProperties);
                builder.AddAttribute(137, "TextField", "FriendlyName");
                builder.AddAttribute(138, "ValueField", "Name");
                builder.AddAttribute(139, "Value", (SelectedEventAction as SetSubmittalPropertyStepActionDto).SubmittalProperty);
                builder.AddAttribute(140, "ValueChanged", EventCallback.Factory.Create<string>(this, value => (SelectedEventAction as SetSubmittalPropertyStepActionDto).SubmittalProperty = value));
                builder.AddAttribute(141, "ValueExpression", (Expression<Func<string>>)(() => (SelectedEventAction as SetSubmittalPropertyStepActionDto).SubmittalProperty));
                builder.AddAttribute(142, "DropDownListSettings", (RenderFragment)(settings =>
                {
                    settings.OpenComponent<DropDownListPopupSettings>(143);
                    settings.AddAttribute(144, "Height", "auto");
                    settings.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                // Nothing further is shown until a property is picked; a newly created
                // SetSubmittalPropertyStepActionDto starts with SubmittalProperty null.
                if (!string.IsNullOrEmpty((SelectedEventAction as SetSubmittalPropertyStepActionDto).SubmittalProperty))
                {
                    // Finds the picked property by Name to learn its type. If the name is not in
                    // the list, submittalProperty is null, the MultiSelect test is false, and the
                    // value box in the else branch is shown.
                    var submittalProperty = Channel.SubmittalProperties.FirstOrDefault(x => x.Name == (SelectedEventAction as SetSubmittalPropertyStepActionDto).SubmittalProperty);

                    // Multi-select properties show the options picker, with the choices of that
                    // property's Options; any other property shows a box for its value.
                    if (submittalProperty?.Type == EvaluationInputTypeDto.MultiSelect)
                    {
                        builder.OpenElement(150, "div");
                        builder.AddAttribute(151, "class", "form-group row");
                        builder.AddMarkupContent(152, "<div class=\"col-3\"></div>");
                        builder.AddMarkupContent(153, "<div class=\"col-2\">Options</div>");
                        builder.OpenElement(154, "div");
                        builder.AddAttribute(155, "class", "col-7");
                        builder.OpenComponent<TelerikMultiSelect<string, string>>(156);
                        // The choices come from the property's Options, and the chosen ones are
                        // stored in the action's Options list; for this kind of property
                        // SaveEventAction empties SubmittalValue.
                        builder.AddAttribute(157, "Data", submittalProperty.Options);
                        builder.AddAttribute(158, "Placeholder", "Select available options...");
                        builder.AddAttribute(159, "Value", (SelectedEventAction as SetSubmittalPropertyStepActionDto).Options);
                        builder.AddAttribute(160, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => (SelectedEventAction as SetSubmittalPropertyStepActionDto).Options = value));
                        builder.AddAttribute(161, "ValueExpression", (Expression<Func<List<string>>>)(() => (SelectedEventAction as SetSubmittalPropertyStepActionDto).Options));
                        builder.AddAttribute(162, "MultiSelectSettings", (RenderFragment)(settings =>
                        {
                            settings.OpenComponent<MultiSelectPopupSettings>(163);
                            settings.AddAttribute(164, "Height", "auto");
                            settings.CloseComponent();
                        }));
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(150, "div");
                        builder.AddAttribute(151, "class", "form-group row");
                        builder.AddMarkupContent(152, "<div class=\"col-3\"></div>");
                        builder.AddMarkupContent(153, "<div class=\"col-2\">Value</div>");
                        builder.OpenElement(154, "div");
                        builder.AddAttribute(155, "class", "col-7");
                        // Free-text value for any property that is not multi-select;
                        // SaveEventAction requires it to be non-empty and sets Options to null.
                        builder.OpenComponent<TelerikTextBox>(165);
                        builder.AddAttribute(166, "Value", (SelectedEventAction as SetSubmittalPropertyStepActionDto).SubmittalValue);
                        builder.AddAttribute(167, "ValueChanged", EventCallback.Factory.Create<string>(this, value => (SelectedEventAction as SetSubmittalPropertyStepActionDto).SubmittalValue = value));
                        builder.AddAttribute(168, "ValueExpression", (Expression<Func<string>>)(() => (SelectedEventAction as SetSubmittalPropertyStepActionDto).SubmittalValue));
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
            }
            else if (SelectedEventAction.GetType() == typeof(SetSubmittalFirmOwnerStepActionDto))
            {
                builder.OpenElement(170, "div");
                builder.AddAttribute(171, "class", "form-group row");
                builder.AddMarkupContent(172, "<div class=\"col-3\">Firm Input Selector</div>");
                builder.OpenElement(173, "div");
                builder.AddAttribute(174, "class", "col-9");
                // Shows each pair's Value and stores its Key in FirmInputSelector, so the saved
                // selector is a key from FirmSelectorInputIds.
                builder.OpenComponent<TelerikDropDownList<KeyValuePair<string, string>, string>>(175);
                builder.AddAttribute(176, "Data", FirmSelectorInputIds);
                builder.AddAttribute(177, "TextField", "Value");
                builder.AddAttribute(178, "ValueField", "Key");
                builder.AddAttribute(179, "Value", (SelectedEventAction as SetSubmittalFirmOwnerStepActionDto).FirmInputSelector);
                builder.AddAttribute(180, "ValueChanged", EventCallback.Factory.Create<string>(this, value => (SelectedEventAction as SetSubmittalFirmOwnerStepActionDto).FirmInputSelector = value));
                builder.AddAttribute(181, "ValueExpression", (Expression<Func<string>>)(() => (SelectedEventAction as SetSubmittalFirmOwnerStepActionDto).FirmInputSelector));
                builder.AddAttribute(182, "DropDownListSettings", (RenderFragment)(settings =>
                {
                    settings.OpenComponent<DropDownListPopupSettings>(183);
                    settings.AddAttribute(184, "Height", "auto");
                    settings.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        // SaveEventAction sets ActionEditorErrorMessage on the first check that fails; this label
        // shows it in red whenever it is non-empty.
        if (!string.IsNullOrEmpty(ActionEditorErrorMessage))
        {
            builder.OpenElement(190, "label");
            builder.AddAttribute(191, "class", "d-block");
            builder.AddAttribute(192, "style", "color: red;");
            builder.AddContent(193, ActionEditorErrorMessage);
            builder.CloseElement();
        }

        builder.OpenElement(200, "div");
        builder.OpenComponent<TelerikButton>(201);
        // Save runs SaveEventAction, which either sets an error and keeps the editor open, or
        // stores the action and hides the editor.
        builder.AddAttribute(202, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveEventAction));
        builder.AddAttribute(203, "ChildContent", (RenderFragment)(content => content.AddContent(204, "Save")));
        builder.CloseComponent();
        builder.OpenComponent<TelerikButton>(205);
        // Cancel only hides the editor; edits already written into SelectedEventAction by the
        // ValueChanged callbacks stay on that object.
        builder.AddAttribute(206, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsActionEditorVisible = false));
        builder.AddAttribute(207, "ChildContent", (RenderFragment)(content => content.AddContent(208, "Cancel")));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Converts SelectedEventAction to the DTO class for SelectedActionType. If it is already that
    /// class it is kept with all its fields. Otherwise a new DTO is built that copies Id, Name,
    /// StepId and Type and starts the type-specific fields at defaults, so values entered for the
    /// old type are dropped. Example: a notification action switched to SetSubmittalProperty
    /// becomes a SetSubmittalPropertyStepActionDto with SubmittalProperty null, so the editor shows
    /// only the property dropdown. A null action or an unknown type string changes nothing.
    /// </summary>
    protected void OnEventActionTypeChanged()
    {
        if (SelectedEventAction == null)
            return;

        switch (SelectedActionType)
        {
            case "Notification":

                var notificationAction = SelectedEventAction as NotificationStepActionDto;

                if (notificationAction == null)
                    notificationAction = new NotificationStepActionDto
                    {
                        Id = SelectedEventAction.Id,
                        Name = SelectedEventAction.Name,
                        StepId = SelectedEventAction.StepId,
                        Type = SelectedEventAction.Type,
                        UserScope = ProcessUserAccessScopeDto.AnyProgramUser,
                        ProgramTeamMembersToNotify = new List<string>()
                    };

                Title = "Notification";

                // CleanActionParts runs before the new object is assigned, so anything it reads
                // from SelectedEventAction is still the previous action; the other two cases keep
                // the same order.
                CleanActionParts();

                SelectedEventAction = notificationAction;

                break;

            case "SetSubmittalProperty":

                var setPropertyAction = SelectedEventAction as SetSubmittalPropertyStepActionDto;

                if (setPropertyAction == null)
                    setPropertyAction = new SetSubmittalPropertyStepActionDto
                    {
                        Id = SelectedEventAction.Id,
                        Name = SelectedEventAction.Name,
                        StepId = SelectedEventAction.StepId,
                        Type = SelectedEventAction.Type,
                        SubmittalProperty = null
                    };

                Title = "Set Submittal Property";
                CleanActionParts();
                SelectedEventAction = setPropertyAction;
                break;

            case "SetSubmittalFirmOwner":

                var setSubmittalFirmOwner = SelectedEventAction as SetSubmittalFirmOwnerStepActionDto;

                if (setSubmittalFirmOwner == null)
                    setSubmittalFirmOwner = new SetSubmittalFirmOwnerStepActionDto
                    {
                        Id = SelectedEventAction.Id,
                        Name = SelectedEventAction.Name,
                        StepId = SelectedEventAction.StepId,
                        Type = SelectedEventAction.Type,
                        FirmInputSelector = null
                    };

                Title = "Set Firm Owner";
                CleanActionParts();
                SelectedEventAction = setSubmittalFirmOwner;
                break;
        }
    }

    /// <summary>
    /// Appends the trimmed text of NewTeamMemberName to the notification's recipient list, creating
    /// the list if it is null, then empties the box for the next entry. Empty or whitespace-only
    /// input does nothing; for example, "  x " is stored as "x". There is no duplicate check, so
    /// the same text entered twice gives two rows. The button that calls this renders only for a
    /// NotificationStepActionDto.
    /// </summary>
    protected void AddNewTeamMemberToNotify()
    {
        var notificationStepAction = SelectedEventAction as NotificationStepActionDto;

        if (!string.IsNullOrWhiteSpace(NewTeamMemberName))
        {
            NewTeamMemberName = NewTeamMemberName.Trim();

            if (string.IsNullOrEmpty(NewTeamMemberName))
                return;

            if (notificationStepAction.ProgramTeamMembersToNotify == null)
                notificationStepAction.ProgramTeamMembersToNotify = new List<string>();

            notificationStepAction.ProgramTeamMembersToNotify.Add(NewTeamMemberName);

            NewTeamMemberName = string.Empty;
        }
    }

    /// <summary>
    /// Removes the row's string from the recipient list. List.Remove drops only the first equal
    /// entry, so with a duplicated entry one click removes one copy. When the action is not a
    /// notification, the null-conditional skips the call.
    /// </summary>
    protected void RemoveTeamMemberToNotify(GridCommandEventArgs args)
    {
        var notificationStepAction = SelectedEventAction as NotificationStepActionDto;

        var teamEmail = args.Item as string;

        notificationStepAction?.ProgramTeamMembersToNotify.Remove(teamEmail);
    }

    /// <summary>
    /// Checks, in order, the action name, the type, then the fields for the chosen type. The first
    /// failure stores its message in ActionEditorErrorMessage and returns, leaving the editor open
    /// and the step's list untouched. If every check passes, the action is stored in the current
    /// step and the editor is hidden.
    /// </summary>
    protected void SaveEventAction()
    {
        if (string.IsNullOrEmpty(SelectedEventAction.Name))
        {
            ActionEditorErrorMessage = "Action Name is required";
            return;
        }

        // Its three known strings choose the checks below; any other non-empty value skips
        // straight to saving.
        if (string.IsNullOrEmpty(SelectedActionType))
        {
            ActionEditorErrorMessage = "Action Type is required";
            return;
        }

        switch (SelectedActionType)
        {
            case "Notification":
            {
                var notificationAction = SelectedEventAction as NotificationStepActionDto;

                // At least one message is required. PlainMessage "  " with RichMessage "<p>Hi</p>"
                // passes; both blank fails.
                var plainMsgValidation = string.IsNullOrWhiteSpace(notificationAction.PlainMessage) && string.IsNullOrWhiteSpace(notificationAction.RichMessage);

                if (plainMsgValidation)
                {
                    ActionEditorErrorMessage = "Message is required";
                    return;
                }

                break;
            }

            case "SetSubmittalProperty":

                // An empty property name fails here. A name that is set but not found in
                // Channel.SubmittalProperties fails the lookup below with the same message.
                if (SelectedEventAction is SetSubmittalPropertyStepActionDto setPropertyAction &&
                    string.IsNullOrEmpty(setPropertyAction.SubmittalProperty))
                {
                    ActionEditorErrorMessage = "Submittal Property is required";
                    return;
                }

                var evaluationField = Channel.SubmittalProperties.FirstOrDefault(x => x.Name == (SelectedEventAction as SetSubmittalPropertyStepActionDto).SubmittalProperty);

                if (evaluationField == null)
                {
                    ActionEditorErrorMessage = "Submittal Property is required";
                    return;
                }

                // The stored value must match the property's type. A multi-select property keeps
                // Options and has SubmittalValue emptied; any other property keeps SubmittalValue
                // and has Options set to null. These writes happen before the required check, so a
                // failed save still leaves the cleared field cleared.
                if (evaluationField.Type == EvaluationInputTypeDto.MultiSelect)
                {
                    (SelectedEventAction as SetSubmittalPropertyStepActionDto).SubmittalValue = string.Empty;
                    // Only null fails, so an empty but non-null Options list passes.
                    if ((SelectedEventAction as SetSubmittalPropertyStepActionDto).Options == null)
                    {
                        ActionEditorErrorMessage = "Options is required";
                        return;
                    }
                }
                else
                {
                    (SelectedEventAction as SetSubmittalPropertyStepActionDto).Options = null;

                    if (string.IsNullOrEmpty((SelectedEventAction as SetSubmittalPropertyStepActionDto).SubmittalValue))
                    {
                        ActionEditorErrorMessage = "Submittal Value is required";
                        return;
                    }
                }

                break;

            case "SetSubmittalFirmOwner":
            {
                // A firm-owner action needs a non-empty FirmInputSelector.
                if (SelectedEventAction is SetSubmittalFirmOwnerStepActionDto firmOwnerAction && string.IsNullOrEmpty(firmOwnerAction.FirmInputSelector))
                {
                    ActionEditorErrorMessage = "Firm Owner Selector is required";
                    return;
                }
            }

                break;
        }

        // Looks up the step whose Name equals CurrentStep.Name. Remove drops the first entry equal
        // to the action, if any, and Add then appends it. Re-saving an action already in the list
        // therefore moves it to the end instead of duplicating it, and a new action is simply
        // appended.
        Event.Steps.FirstOrDefault(s => s.Name == CurrentStep.Name).Actions.Remove(SelectedEventAction);
        Event.Steps.FirstOrDefault(s => s.Name == CurrentStep.Name).Actions.Add(SelectedEventAction);

        IsActionEditorVisible = false;
    }

    #endregion
}

/*
 * Builds the admin page's Telerik grid markup by hand with RenderTreeBuilder, plus one-line
 * setters that store changed values on the component or on SelectedApplication and
 * SelectedUtilityAccountTypeConfiguration. Each Render method passes a base sequence number to
 * AddTemplateColumn or AddCommandColumn, and those helpers derive every attribute's sequence from
 * that base by fixed offsets. Bases are therefore spaced far enough apart that one column's
 * offsets do not run into the next column's base.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin
{
    using System;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Telerik.Blazor.Components;
    using Telerik.FontIcons;
    using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
    using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
    using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

    public partial class ApplicationConfiguration : ComponentBase
    {
        #region Event Handling Methods

        /// <summary>
        /// Each setter stores the incoming value as is, with no checks or conversion.
        /// </summary>
        private void SetAccountValidationEnabled(bool value) => AccountValidationEnabled = value;
        private void SetAccountSimulationEnabled(bool value) => AccountSimulationEnabled = value;
        private void SetSelectedSimulatedAccountUtilityType(string value) => SelectedSimulatedAccountUtilityType = value;
        private void SetUtilityAccountZipCodeValidationEnabled(bool value) => SelectedApplication.UtilityAccountZipCodeValidationEnabled = value;
        private void SetSelectedUtilityAccountId(string value) => SelectedUtilityAccountId = value;
        private void SetSelectedUtilityAccountTypeDescription(string value) => SelectedUtilityAccountTypeDescription = value;
        /// <summary>
        /// Emits the six-apart column bases 228 to 264, which fit the template helper's offsets of
        /// 0 to 4, then one command column at 270.
        /// </summary>
        private void RenderRequestParameterColumns(RenderTreeBuilder builder)
        {
            AddTemplateColumn<UtilityAccountRequestParameterDto>(builder, 228, "Name", nameof(UtilityAccountRequestParameterDto.Name),
                parameter => parameter.Name);
            AddTemplateColumn<UtilityAccountRequestParameterDto>(builder, 234, "Data Type", nameof(UtilityAccountRequestParameterDto.DataType),
                parameter => Helpers.GetEnumDescription(parameter.DataType));
            AddTemplateColumn<UtilityAccountRequestParameterDto>(builder, 240, "Value Input Mode", nameof(UtilityAccountRequestParameterDto.ValueInputMode),
                parameter => Helpers.GetEnumDescription(parameter.ValueInputMode));
            AddTemplateColumn<UtilityAccountRequestParameterDto>(builder, 246, "Selected Value", nameof(UtilityAccountRequestParameterDto.SelectedValue),
                parameter => parameter.SelectedValue);
            // A null Options list makes the comparison false, so the cell shows an empty string,
            // and so does a count of 0; a count of 3 shows 3. The count is cast to object so both
            // branches of the conditional share a type.
            AddTemplateColumn<UtilityAccountRequestParameterDto>(builder, 252, "Options Count", nameof(UtilityAccountRequestParameterDto.Options),
                parameter => parameter.Options?.Count > 0 ? (object)parameter.Options?.Count : string.Empty);
            AddTemplateColumn<UtilityAccountRequestParameterDto>(builder, 258, "Displayed Options Count", nameof(UtilityAccountRequestParameterDto.DisplayedOptions),
                parameter => parameter.DisplayedOptions?.Count > 0 ? (object)parameter.DisplayedOptions?.Count : string.Empty);
            // Only true is shown, as "Yes"; false leaves the cell blank.
            AddTemplateColumn<UtilityAccountRequestParameterDto>(builder, 264, "Is Account #", nameof(UtilityAccountRequestParameterDto.IsAccountNumber),
                parameter => parameter.IsAccountNumber ? "Yes" : string.Empty);
            // The empty title is not null, so it is still added as a Title attribute. The null
            // button title means the button gets no Title attribute.
            AddCommandColumn(builder, 270, "", "EditRequestParameter", FontIcon.Edit, EditUtilityAccountRequestParameter, null);
        }
        private void OnEditUtilityAccountValidationExpressionClick(MouseEventArgs args) => EditUtilityAccountValidationExpression(false);

        private void SetUtilityAccountZipCodeProperty(string value) => SelectedUtilityAccountTypeConfiguration.UtilityAccountZipCodeProperty = value;
        /// <summary>
        /// The Action takes no arguments, so the GridCommandEventArgs that the button raises are
        /// dropped before AddUtilityAccountValidation runs.
        /// </summary>
        private void RenderAddUtilityAccountValidationButton(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridCommandButton>(333);
            builder.AddAttribute(334, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, new Action(AddUtilityAccountValidation)));
            builder.AddAttribute(335, "Icon", (object)FontIcon.Toolbar_add);
            builder.AddAttribute(336, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(337, "Add Validation")));
            builder.CloseComponent();
        }
        /// <summary>
        /// These columns pass no field name, so each carries only a Title and a Template. The
        /// five-apart bases 339, 344 and 349 leave exactly the five slots that AddTemplateColumn
        /// uses.
        /// </summary>
        private void RenderUtilityAccountValidationColumns(RenderTreeBuilder builder)
        {
            AddTemplateColumn<UtilityAccountTypeValidationViewModel>(builder, 339, "Scope", null, validation => validation.Scope);
            AddTemplateColumn<UtilityAccountTypeValidationViewModel>(builder, 344, "Expressions", null, validation => validation.Expression);
            AddTemplateColumn<UtilityAccountTypeValidationViewModel>(builder, 349, "Opportunities", null, validation => validation.SelectedOpportunities);
            AddCommandColumn(builder, 354, "", "EditApplicationInput", FontIcon.Edit, EditUtilityAccountValidation, "Edit Validation");
            AddCommandColumn(builder, 365, "", "RemoveApplicationInput", FontIcon.Close, RemoveUtilityAccountValidation, "Remove Validation");
        }
        private void SetUseAccountNumberValidation(bool value) => UseAccountNumberValidation = value;
        private void SetUseAddressValidation(bool value) => UseAddressValidation = value;
        private void SetUseStrictAddressMatch(bool value) => UseStrictAddressMatch = value;
        private void SetSearchLimit(int value) => SearchLimit = value;

        /// <summary>
        /// The number passed selects which validation display is edited, 1 here and 2 on the next
        /// line.
        /// </summary>
        private void OnEditFirstValidationDisplayClick(MouseEventArgs args) => EditUtilityAccountValidationDisplay(1);
        private void OnEditSecondValidationDisplayClick(MouseEventArgs args) => EditUtilityAccountValidationDisplay(2);
        private void RenderAddRebateSourceValidationButton(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridCommandButton>(465);
            builder.AddAttribute(466, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, new Action(AddRebateSourceValidation)));
            builder.AddAttribute(467, "Icon", (object)FontIcon.Toolbar_add);
            builder.AddAttribute(468, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(469, "Add Validation")));
            builder.CloseComponent();
        }
        /// <summary>
        /// Null title and command leave out both the column Title and the button Command, so the
        /// two buttons differ only by icon, handler and button title.
        /// </summary>
        private void RenderRebateSourceValidationColumns(RenderTreeBuilder builder)
        {
            AddTemplateColumn<UtilityAccountRebateSourceValidationViewModel>(builder, 471, "Rebate Source", null, validation => validation.Name);
            AddTemplateColumn<UtilityAccountRebateSourceValidationViewModel>(builder, 476, "Expressions", null, validation => validation.Expression);
            AddTemplateColumn<UtilityAccountRebateSourceValidationViewModel>(builder, 481, "Opportunities", null, validation => validation.SelectedOpportunities);
            AddCommandColumn(builder, 486, null, null, FontIcon.Edit, EditUtilityAccountRebateSource, "Edit Rebate Validation");
            AddCommandColumn(builder, 495, null, null, FontIcon.Close, RemoveUtilityAccountRebateSource, "Remove Rebate Validation");
        }

        /// <summary>
        /// For a base of 228, the GridColumn opens at 228, Title uses 229, Field 230, Template 231,
        /// and the cell content 232.
        /// </summary>
        private static void AddTemplateColumn<TItem>(RenderTreeBuilder builder, int sequence, string title, string field, Func<TItem, object> content)
            where TItem : class
        {
            builder.OpenComponent<GridColumn>(sequence);
            builder.AddAttribute(sequence + 1, "Title", title);
            // With no field name, no Field attribute is written at all.
            if (field != null)
            {
                builder.AddAttribute(sequence + 2, "Field", field);
            }
            // The row object is cast with as, so a row that is not a TItem reaches content as
            // null.
            RenderFragment<object> template = context => templateBuilder => templateBuilder.AddContent(sequence + 4, content(context as TItem));
            builder.AddAttribute(sequence + 3, "Template", template);
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses offsets 0 to 3 in the outer builder and 4 to 9 inside the button fragment, so a
        /// base of 354 spans 354 through 363.
        /// </summary>
        private void AddCommandColumn(RenderTreeBuilder builder, int sequence, string title, string command, FontIcon icon,
            Action<GridCommandEventArgs> onClick, string buttonTitle)
        {
            builder.OpenComponent<GridCommandColumn>(sequence);
            if (title != null)
            {
                builder.AddAttribute(sequence + 1, "Title", title);
            }
            // Every command column gets the same fixed 65px width, whatever its title.
            builder.AddAttribute(sequence + 2, "Width", "65px");
            RenderFragment<object> childContent = context => buttonBuilder =>
            {
                buttonBuilder.OpenComponent<GridCommandButton>(sequence + 4);
                if (command != null)
                {
                    buttonBuilder.AddAttribute(sequence + 5, "Command", command);
                }
                buttonBuilder.AddAttribute(sequence + 6, "Icon", (object)icon);
                // ShowInEdit is set to false, which keeps the button out of a row while that row
                // is being edited.
                buttonBuilder.AddAttribute(sequence + 7, "ShowInEdit", false);
                // Creating the callback with this as receiver makes Blazor re-render this
                // component after the handler returns.
                buttonBuilder.AddAttribute(sequence + 8, "OnClick", EventCallback.Factory.Create(this, onClick));
                if (buttonTitle != null)
                {
                    buttonBuilder.AddAttribute(sequence + 9, "Title", buttonTitle);
                }
                buttonBuilder.CloseComponent();
            };
            builder.AddAttribute(sequence + 3, "ChildContent", childContent);
            builder.CloseComponent();
        }
    }
    #endregion
}

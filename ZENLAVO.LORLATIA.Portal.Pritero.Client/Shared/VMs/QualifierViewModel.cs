/*
 * Pairs a QualifierDto with the EvaluationInputDto that supplies its validation rules, exposes the
 * qualifier's names, and checks its value. HasValidValue picks a branch by the qualifier's runtime
 * type and first rejects a missing value. It then applies the input's regular expression, numeric
 * range or date range when one is present. The reasons for a failure are left in ErrorMessage,
 * which callers read after HasValidValue because each call clears it first.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using System.Text.RegularExpressions;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
		public class QualifierViewModel
		{
				/// <summary>
				/// Public backing DTO; the Name and FriendlyName setters write straight into it.
				/// </summary>
				public QualifierDto _model;

				public string ErrorMessage { get; set; } = string.Empty;

				public QualifierViewModel(QualifierDto model, EvaluationInputDto evaluationInput)
				{
						this._model = model;
						this.EvaluationInput = evaluationInput;
				}

				public string Name
				{
						get { return this._model.Name; }
						set { this._model.Name = value; }
				}

				public string FriendlyName
				{
						get { return this._model.FriendlyName; }
						set { this._model.FriendlyName = value; }
				}

				public EvaluationInputDto EvaluationInput { get; set; }

				public DocumentQualifierRequirementDto QualifierRequirement { get; set; }

				/// <summary>
				/// Read-only id taken from the DTO's input mapping.
				/// </summary>
				public string InputControlId => _model.InputMappingId;

				public bool HasValidValue()
				{
						// Cleared on every call so messages from an earlier check never linger; an
						// empty or null value fails without adding any message.
						this.ErrorMessage = string.Empty;

						bool valid = true;
						// Branches are tested top to bottom and the first type match wins; a
						// qualifier of any other type is reported valid.
						if (this._model is StringQualifierDto)
						{
								StringQualifierDto stringQualifier = (StringQualifierDto)this._model;
								if (string.IsNullOrEmpty(stringQualifier.Value))
								{
										valid = false;
								}

								// The pattern applies only to a non-empty value, and only when the
								// input has a validator with a non-empty expression. A new Regex
								// is built on each call, and an invalid pattern makes its
								// constructor throw ArgumentException.
								if (valid && this.EvaluationInput != null && this.EvaluationInput.Validator != null && !string.IsNullOrEmpty(this.EvaluationInput.Validator.RegularExpression))
								{
										if (!new Regex(this.EvaluationInput.Validator.RegularExpression).IsMatch(stringQualifier.Value))
										{
												valid = false;
												this.ErrorMessage = "'" + stringQualifier.Value + "' is an invalid " + this.EvaluationInput.Validator.Name;
										}
								}
						}
						else if (this._model is NumberQualifierDto)
						{
								NumberQualifierDto numberQualifier = (NumberQualifierDto)this._model;
								if (numberQualifier.Value == null)
								{
										valid = false;
								}

								// Min and max are checked independently and both may append. With
								// min 10, max 20 and value 5, only the minimum message is added
								// and valid becomes false.
								if (valid && this.EvaluationInput != null && (this.EvaluationInput.HasMin || this.EvaluationInput.HasMax))
								{
										if (this.EvaluationInput.HasMin && (this.EvaluationInput.NumberInputMin > numberQualifier.Value))
										{
												valid = false;
												this.ErrorMessage += $"'{numberQualifier.Value}' is less than the minimum value of '{this.EvaluationInput.NumberInputMin}'. ";
										}

										if (this.EvaluationInput.HasMax && (this.EvaluationInput.NumberInputMax < numberQualifier.Value))
										{
												valid = false;
												this.ErrorMessage += $"'{numberQualifier.Value}' is greater than the maximum value of '{this.EvaluationInput.NumberInputMax}'. ";
										}
								}
						}
						else if (this._model is DateQualifierDto)
						{
								DateQualifierDto dateQualifier = (DateQualifierDto)this._model;
								if (dateQualifier.Value == null)
								{
										valid = false;
								}

								if (valid && this.EvaluationInput != null && (this.EvaluationInput.HasMin || this.EvaluationInput.HasMax))
								{
										if (this.EvaluationInput.HasMin)
										{
												// The minimum is either today at midnight or the
												// stored date. The value is converted to local time
												// before comparing, so a stored UTC date may move
												// across a day boundary.
												DateTime minDate = this.EvaluationInput.DateInputMinIsCurrentDate ? DateTime.Today : this.EvaluationInput.DateInputMin;
												if (DateTime.Compare(Convert.ToDateTime(dateQualifier.Value).ToLocalTime(), minDate) < 0)
												{
														valid = false;
														this.ErrorMessage += $"'{Convert.ToDateTime(dateQualifier.Value).ToLocalTime().ToShortDateString()}' is before the minimum value of '{minDate.ToShortDateString()}'. ";
												}
										}

										if (this.EvaluationInput.HasMax)
										{
												// A current-date maximum applies the EndOfDay
												// extension to today instead of using midnight;
												// otherwise the stored maximum is used as is.
												DateTime maxDate = this.EvaluationInput.DateInputMaxIsCurrentDate ? DateTime.Today.EndOfDay() : this.EvaluationInput.DateInputMax;
												if (DateTime.Compare(Convert.ToDateTime(dateQualifier.Value).ToLocalTime(), maxDate) > 0)
												{
														valid = false;
														this.ErrorMessage += $"'{Convert.ToDateTime(dateQualifier.Value).ToLocalTime().ToShortDateString()}' is after the maximum value of '{maxDate.ToShortDateString()}'. ";
												}
										}
								}
						}
						else if (this._model is BooleanQualifierDto)
						{
								BooleanQualifierDto booleanQualifier = (BooleanQualifierDto)this._model;
								// Only a null value fails, so false counts as a valid answer.
								if (booleanQualifier.Value == null)
								{
										valid = false;
								}
						}
						else if (this._model is EnumerationQualifierDto)
						{
								EnumerationQualifierDto enumerationQualifier = (EnumerationQualifierDto)this._model;
								if (string.IsNullOrEmpty(enumerationQualifier.Value))
								{
										valid = false;
								}
						}
						else if (this._model is DocumentQualifierDto)
						{
								DocumentQualifierDto documentQualifier = (DocumentQualifierDto)this._model;
								if (string.IsNullOrEmpty(documentQualifier.Value))
								{
										valid = false;
								}
						}
						else if (this._model is MultiDocumentQualifierDto)
						{
								MultiDocumentQualifierDto multiDocumentQualifier = (MultiDocumentQualifierDto)this._model;
								// Only an empty Documents collection fails; the documents
								// themselves are not inspected.
								if (!multiDocumentQualifier.Documents.Any())
								{
										valid = false;
								}
						}

						return valid;
				}
		}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    /// <summary>
    /// One label/value line about a submittal, built from a channel's SubmittalInfoDisplayRecordDto.
    /// </summary>
    public class DisplayRecord
    {
        public string Name { get; set; }
        public string FriendlyName { get; set; }
        public string Value { get; set; }
        public bool ShowLabel { get; set; }
        public bool Enabled { get; set; }
        public bool ShowForAdmin { get; set; }

        /// <summary>
        /// The records to show, in Order. Without a records list they come from the context, else
        /// from the channel's dashboard style, keeping those shown to admins (forAdmin) or enabled.
        /// </summary>
        public static List<DisplayRecord> GetDisplayRecords(SubmittalDetailsDto submittal, UserChannelDto channel, bool showLabel, bool forAdmin,
            List<SubmittalInfoDisplayRecordDto> records, SubmittalDetailContextDto context = null)
        {
            var source = records
                ?? (context?.SubmittalInfoDisplayRecords ?? channel?.DashboardStyle?.SubmittalInfoDisplayRecords ?? new List<SubmittalInfoDisplayRecordDto>())
                    .Where(x => forAdmin ? x.ShowForAdmin : x.Enabled).ToList();
            return source.OrderBy(x => x.Order).Select(x => Create(submittal, x, showLabel)).ToList();
        }

        /// <summary>
        /// The first eight of the given records, or of the channel's enabled records, in Order.
        /// </summary>
        public static List<DisplayRecord> GetTopEightRecords(SubmittalDetailsDto submittal, UserChannelDto channel, List<SubmittalInfoDisplayRecordDto> records)
        {
            return GetDisplayRecords(submittal, channel, true, false, records).Take(8).ToList();
        }

        /// <summary>
        /// The record named "FileUploadGroupNumber" of the channel's dashboard style, or null when
        /// the channel has none.
        /// </summary>
        public static DisplayRecord GetFileUploadGroupNumber(SubmittalDetailsDto submittal, UserChannelDto channel)
        {
            var record = channel?.DashboardStyle?.SubmittalInfoDisplayRecords?
                .FirstOrDefault(x => x.Name == nameof(SubmittalDetailsDto.FileUploadGroupNumber));
            return record == null ? null : Create(submittal, record, true);
        }

        private static DisplayRecord Create(SubmittalDetailsDto submittal, SubmittalInfoDisplayRecordDto record, bool showLabel)
        {
            return new DisplayRecord
            {
                Name = record.Name,
                FriendlyName = record.FriendlyName,
                Value = GetValue(submittal, record.Name),
                ShowLabel = showLabel,
                Enabled = record.Enabled,
                ShowForAdmin = record.ShowForAdmin
            };
        }

        /// <summary>
        /// The value a record name points at: a property of the submittal, a submittal property
        /// value, or a qualifier whose name is the last part of a dotted name (form inputs are named
        /// "Process.Form.Group.Input"). Empty when nothing matches.
        /// </summary>
        private static string GetValue(SubmittalDetailsDto submittal, string name)
        {
            if (submittal == null || string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }
            var property = typeof(SubmittalDetailsDto).GetProperty(name);
            if (property != null && !property.PropertyType.IsGenericType)
            {
                return property.GetValue(submittal) switch
                {
                    DateTime date => date == default ? string.Empty : date.ToShortDateString(),
                    decimal number => number.ToString("C", CultureInfo.CurrentCulture),
                    null => string.Empty,
                    var value => value.ToString()
                };
            }
            var propertyValue = submittal.CurrentSubmittalPropertyValues?.FirstOrDefault(x => x.SubmittalPropertyId == name);
            if (propertyValue != null)
            {
                return propertyValue.Value?.ToString() ?? string.Empty;
            }
            var inputName = name.Split('.').Last();
            var qualifier = (submittal.FormResults ?? new List<Workflow.FormResultDto>()).SelectMany(x => x.InputValues ?? new List<QualifierDto>())
                .Concat(submittal.ApplicationQualifiers ?? new List<QualifierDto>())
                .Concat(submittal.ChannelQualifiers ?? new List<QualifierDto>())
                .FirstOrDefault(x => x.Name == inputName);
            return qualifier?.GetValueObject()?.ToString() ?? string.Empty;
        }
    }
}

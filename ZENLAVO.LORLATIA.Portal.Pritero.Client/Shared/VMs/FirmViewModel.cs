/*
 * Holds the editable fields of a firm and turns them back into a FirmDto with ToDTO. There is no
 * constructor, so callers must set Contacts and Attributes to non-null lists before calling ToDTO,
 * or its ForEach calls throw NullReferenceException.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;

public class FirmViewModel
{
    public string? Id { get; set; }

    public string Name { get; set; }
    public string Address { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string ZipCode { get; set; }
    public string Website { get; set; }
    public string PhoneNumber { get; set; }
    public string FaxNumber { get; set; }
    public List<PortalUserSummaryDto> Members { get; set; }
    public List<FirmAttributeViewModel> AttributeVMs { get; set; } = new();
    public List<FirmAttributeViewModel> AttributesToRemove { get; set; } = new();
    public List<FirmAttributeValueDto> Attributes { get; set; }
    public List<FirmContactInfoViewModel> Contacts { get; set; }

    public List<string> AvailableAttributeNames { get; set; }
    public string NewAttributeName { get; set; }

    /// <summary>
    /// Contacts are copied field by field into new ContactInformationDto objects, while Attributes
    /// and Members are handed over as the same list objects. As a side effect AttributeVMs is
    /// rebuilt from Attributes, which drops any ValueUpdated or ErrorMessage state on the old
    /// entries. Each new entry runs BuildQualifier, so an unparsable number or date value makes
    /// ToDTO throw.
    /// </summary>
    public FirmDto ToDTO()
    {
        List<ContactInformationDto> contacts = new();
        Contacts.ForEach(c => contacts.Add(new ContactInformationDto()
        {
            Name = c.Name,
            Title = c.Title,
            Address = c.Address,
            City = c.City,
            State = c.State,
            Zip = c.Zip,
            PhoneNumber = c.PhoneNumber,
            EmailAddress = c.EmailAddress
        }));

        List<FirmAttributeViewModel> attributeVMs = new();
        Attributes.ForEach(x => attributeVMs.Add(new FirmAttributeViewModel(x)));
        AttributeVMs = new(attributeVMs);

        return new()
        {
            Id = Id,
            Name = Name,
            Address = Address,
            City = City,
            State = State,
            ZipCode = ZipCode,
            Website = Website,
            PhoneNumber = PhoneNumber,
            FaxNumber = FaxNumber,
            Attributes = Attributes,
            Contacts = contacts,
            Members = Members
        };
    }
}

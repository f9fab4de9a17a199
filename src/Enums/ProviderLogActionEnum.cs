/*
 * Byte-backed and numbered 1 to 27 without gaps, so a byte outside that range, including the
 * default 0, names no provider action.
 */
namespace Melteria.Masterdata.Enums;

/// <summary>
/// What a provider log entry records; each value's text is the resource key ProviderLogActionEnum:{value}.
/// </summary>
public enum ProviderLogActionEnum : byte
{
    /// <summary>
    /// The numbers identify the actions wherever the byte is kept, so existing members keep their
    /// values and new ones continue after 27. Entries 7 to 27 each name one changed provider field.
    /// </summary>
    ProviderCreated = 1,
    ProviderDeleted = 2,
    ProviderActivated = 3,
    ProviderDeactivated = 4,
    ProviderAddressChanged = 5,
    ProviderAdditionalInfoAdded = 6,
    NameChanged = 7,
    CodeChanged = 8,
    DefaultPhoneNumberChanged = 9,
    AutoRenewalContractChanged = 10,
    ContractStartDateChanged = 11,
    ContractExpireDateChanged = 12,
    PaymentTypeChanged = 13,
    AddressLineChanged = 14,
    VisitMinimumPaidPercentageChanged = 15,
    DefaultMaxServiceNumberChanged = 16,
    NotificationSkipedThresholdChanged = 17,
    PortalLoginAccessChanged = 18,
    PortalLoginUserNameChanged = 19,
    PortalLoginPasswordChanged = 20,
    MaximumCoverageLimitPerRequestChanged = 21,
    MaximumCoverageLimitPatientPerMonthChanged = 22,
    MaximumCoverageLimitPatientPerYearChanged = 23,
    MaximumRequestLimitPerPatientChanged = 24,
    MaximumAnnualLimitActiveChanged = 25,
    MaximumAnnualLimitChanged = 26,
    DeductionTaxPercentageChanged = 27
}

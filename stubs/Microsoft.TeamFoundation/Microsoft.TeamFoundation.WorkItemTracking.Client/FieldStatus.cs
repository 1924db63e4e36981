// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: FieldStatus.
namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public enum FieldStatus
    {
        Valid,
        InvalidEmpty,
        InvalidNotEmpty,
        InvalidFormat,
        InvalidListValue,
        InvalidOldValue,
        InvalidNotOldValue,
        InvalidEmptyOrOldValue,
        InvalidNotEmptyOrOldValue,
        InvalidValueInOtherField,
        InvalidValueNotInOtherField,
        InvalidUnknown,
        InvalidDate,
        InvalidTooLong,
        InvalidType,
        InvalidComputedField,
        InvalidPath,
        InvalidCharacters
    }
}

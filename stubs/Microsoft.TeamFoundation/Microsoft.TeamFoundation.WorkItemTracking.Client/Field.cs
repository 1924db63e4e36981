// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: Field (one value of a work item).
namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class Field
    {
        private readonly string m_Name;
        private readonly AllowedValuesCollection m_AllowedValues;
        private readonly bool m_IsLimitedToAllowedValues;

        internal Field(string name, object value, AllowedValuesCollection allowedValues, bool isLimitedToAllowedValues)
        {
            m_Name = name;
            Value = value;
            m_AllowedValues = allowedValues;
            m_IsLimitedToAllowedValues = isLimitedToAllowedValues;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public object Value { get; set; }

        /// <summary>
        /// This stub reports only InvalidListValue or Valid. The library also reports other states,
        /// such as InvalidEmpty for an empty required field.
        /// </summary>
        public FieldStatus Status
        {
            get
            {
                if (m_IsLimitedToAllowedValues && Value != null && !m_AllowedValues.Contains(Value.ToString()))
                {
                    return FieldStatus.InvalidListValue;
                }
                return FieldStatus.Valid;
            }
        }

        public bool IsLimitedToAllowedValues
        {
            get { return m_IsLimitedToAllowedValues; }
        }

        public AllowedValuesCollection AllowedValues
        {
            get { return m_AllowedValues; }
        }
    }
}

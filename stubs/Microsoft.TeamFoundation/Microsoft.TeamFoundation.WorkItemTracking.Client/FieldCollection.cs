// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client: FieldCollection (fields found by name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public sealed class FieldCollection : IEnumerable
    {
        private readonly List<Field> m_Fields = new List<Field>();

        internal FieldCollection()
        {
        }

        public int Count
        {
            get { return m_Fields.Count; }
        }

        /// <summary>
        /// This stub matches Name only and throws KeyNotFoundException. The library also accepts
        /// reference names such as System.Title and throws FieldDefinitionNotExistException.
        /// </summary>
        public Field this[string name]
        {
            get
            {
                var field = Find(name);
                if (field == null)
                {
                    throw new KeyNotFoundException("TF26027: A field definition " + name + " in the work item type definition file does not exist.");
                }
                return field;
            }
        }

        public bool Contains(string fieldName)
        {
            return Find(fieldName) != null;
        }

        public IEnumerator GetEnumerator()
        {
            return m_Fields.GetEnumerator();
        }

        internal void Add(Field field)
        {
            m_Fields.Add(field);
        }

        private Field Find(string name)
        {
            return m_Fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}

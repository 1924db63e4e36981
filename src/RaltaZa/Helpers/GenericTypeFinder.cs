/*
 * Base class that picks, once at construction, the first injected instance matching a predicate
 * and hands that same instance out from GetInstance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RaltaZa.Helpers
{
    public abstract class GenericTypeFinder<T> : IGenericTypeFinder<T> where T : class
    {
        private readonly T m_Instance;

        protected GenericTypeFinder(IEnumerable<T> instances, Func<T, bool> predicate)
        {
            
            var instanceOfT = instances.FirstOrDefault(predicate);
            // An empty sequence or no match fails construction rather than leaving the instance
            // null.
            if(instanceOfT == null) throw new Exception(string.Format("Type {0} was not found by given predicate", typeof(T).Name));
            m_Instance = instanceOfT;
        }

        public T GetInstance()
        {
            return m_Instance;
        }
    }
}

namespace ValraLor.Infrastructure.Common.Helpers
{
    public static class Empty
    {
        /// <summary>
        /// A shared empty array of <typeparamref name="T"/>.
        /// </summary>
        public static T[] Array<T>()
        {
            return EmptyArray<T>.Value;
        }

        private static class EmptyArray<T>
        {
            public static readonly T[] Value = new T[0];
        }
    }
}

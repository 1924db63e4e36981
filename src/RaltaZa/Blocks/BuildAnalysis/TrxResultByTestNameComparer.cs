/*
 * Two trx entities count as equal when their TestName strings match exactly, regardless of
 * assembly or class. The hash is taken from the same name to stay consistent with that.
 */
using System.Collections.Generic;
using RaltaZa.Helpers.MsTest.Domain;

namespace RaltaZa.Blocks.BuildAnalysis
{
    internal class TrxResultByTestNameComparer : IEqualityComparer<ITrxEntity>
    {
        public bool Equals(ITrxEntity x, ITrxEntity y)
        {
            return x.TestName.Equals(y.TestName);
        }

        public int GetHashCode(ITrxEntity obj)
        {
            return obj.TestName.GetHashCode();
        }
    }
}

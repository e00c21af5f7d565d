/*
 * Measures speed as a decimal, for a given Uri or without one.
 */
using System;
using System.Threading.Tasks;

namespace IxreZo.Core.Toolbox.Connection
{
    public interface ISpeedTestChecker
    {
        Task<decimal> CheckSpeedAsync(Uri uri);
        Task<decimal> CheckSpeedAsync();
    }
}

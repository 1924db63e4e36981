/*
 * Abstracts a stopwatch for timing: start, stop, read Elapsed, or StartNew.
 */
using System;

namespace RaltaZa.Helpers
{
	public interface IStopwatch
	{
        IStopwatch StartNew();
		TimeSpan Elapsed { get; }
	    void Start();
	    void Stop();
	}
}

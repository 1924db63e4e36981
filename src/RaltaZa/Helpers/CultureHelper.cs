/*
 * Keeps one shared en-GB culture for formatting and parsing dates and numbers, plus the culture
 * the thread had when the class was first touched. Formatting always uses en-GB. Parsing tries
 * en-GB first and falls back to that captured culture.
 */
using System;
using System.Globalization;
using System.Threading;

namespace RaltaZa.Helpers
{
	public static class CultureHelper
	{
		private const string DefaultShortDatePattern = "dd/MM/yyyy";
		private const string DefaultFullDateTimePattern = "dd/MM/yyyy HH:mm:ss";

		private const string CultureHelperLoggingCategory = "CultureHelper";

		private static readonly CultureInfo m_DefaultCulture;
		private static readonly CultureInfo OriginalCulture;

		private static readonly object DefaultCultureLock = new object();

		/// <summary>
		/// OriginalCulture is read from whichever thread first triggers this static constructor, so
		/// it reflects that thread's culture at that moment.
		/// </summary>
		static CultureHelper()
		{
			if (m_DefaultCulture == null)
			{
				lock (DefaultCultureLock)
				{
					if (m_DefaultCulture == null)
					{
						m_DefaultCulture = new CultureInfo("en-GB", false);
						OriginalCulture = Thread.CurrentThread.CurrentCulture;
					}
				}
			}
		}

		public static CultureInfo DefaultCulture
		{
			get
			{
				return m_DefaultCulture;
			}
		}

		public static void PrepareThreadCulture()
		{
			// CultureInfo has no == overload, so this compares references and assigns only when
			// the thread holds a different instance.
			if (Thread.CurrentThread.CurrentCulture != DefaultCulture)
			{
				Thread.CurrentThread.CurrentCulture = DefaultCulture;
			}
		}

		public static string FormatDateTime(DateTime dateTime)
		{
			return dateTime.ToString(m_DefaultCulture);
		}

		public static string FormatDate(DateTime date)
		{
			return date.ToString(DefaultShortDatePattern, m_DefaultCulture);
		}

		public static DateTime ParseDateTime(string dateTime)
		{
			DateTime date;
			if (DateTime.TryParse(dateTime, m_DefaultCulture, DateTimeStyles.None, out date))
				return date;

			// The fallback reads the fixed day-first pattern using the captured culture's
			// separators, and throws FormatException if this also fails.
			return DateTime.ParseExact(dateTime, DefaultFullDateTimePattern, OriginalCulture);
		}

		public static string FormatDouble(double number)
		{
			return number.ToString(m_DefaultCulture);
		}

		public static double ParseDouble(string number)
		{
			double result = 0;
			// NumberStyles.Float rejects thousands separators, so "1,234.5" fails here and goes to
			// double.Parse, whose default styles allow them.
			if (double.TryParse(number, NumberStyles.Float, m_DefaultCulture, out result))
				return result;

			return double.Parse(number, OriginalCulture);
		}
	}
}

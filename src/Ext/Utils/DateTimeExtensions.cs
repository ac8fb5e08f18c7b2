/*
 * Converts dates to Unix timestamps.
 */
using System;

namespace Ext.Utils {
	public static class DateTimeExtensions {

		private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Seconds since 1970-01-01 UTC.
		/// </summary>
		public static double DateTimeToUnixTimeStamp(DateTime dateTime) {
			// Calling ToUniversalTime first makes a local time and its UTC equivalent give the
			// same seconds; a DateTimeKind.Unspecified value is treated as local. Fractions of a
			// second are kept in the double.
			return (dateTime.ToUniversalTime() - epoch).TotalSeconds;
		}
	}
}

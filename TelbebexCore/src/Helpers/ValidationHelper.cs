/*
 * Checks whether a string matches a simple e-mail address pattern.
 */
using System.Text.RegularExpressions;

namespace Telbebex.Core.Helpers
{
	public static class ValidationHelper
	{
		public static bool IsEmail(string email)
		{
			string emailRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";

			// Null becomes empty, which the pattern rejects, so null returns false.
			email = email ?? string.Empty;

			return Regex.IsMatch(email, emailRegex);
		}
	}
}

using System;
using System.Text.RegularExpressions;

namespace SystemInfo
{
	internal static class Helpers
	{
		/// <summary>
		/// Replaces two or more whitespaces with a single whitespace
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		internal static string RemoveExtraWhitespace(string input)
		{
			// A single Replace already collapses every run, so the loop does at most one
			// replacement. A lone tab or newline is kept as it is; a mixed run such as " \t "
			// becomes one space.
			while (Regex.IsMatch(input, @"\s{2,}"))
			{
				input = Regex.Replace(input, @"\s{2,}", " ");
			}
			return input;
		}
	}
}

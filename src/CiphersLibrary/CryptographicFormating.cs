using System;
using System.Text;


namespace CiphersLibrary
{
	public class CryptographicFormating
	{
		/// <summary>
		/// Removes any non-alphabetic punctuation from the string p.
		/// NOTE: Replaces certain characters with other tokens.
		/// For example, a "&" would be replaced with "and" and 
		/// "@" would be replaced with "at."
		/// </summary>
		/// <param name="p">message to be prepared.</param>
		/// <returns>A prepared message that does not contain punctuation.</returns>
		public static string RemovePunctuation(string p)
		{
			StringBuilder temp = new StringBuilder(p);
			
			//Replace certain characters with their alphabetic equivalent.
			temp = temp.Replace(" ", "");
			temp = temp.Replace(".", "");
			temp = temp.Replace(",", "");
			temp = temp.Replace("!", "");
			temp = temp.Replace("?", "");
			temp = temp.Replace("@", "at");
			temp = temp.Replace("#", "");
			temp = temp.Replace("$", "");
			temp = temp.Replace("%", "");
			temp = temp.Replace(":", "");
			temp = temp.Replace(";", "");
			temp = temp.Replace("&", "and");
			temp = temp.Replace("(", "");
			temp = temp.Replace(")", "");
			temp = temp.Replace("/", "");
			temp = temp.Replace("-", "");
			temp = temp.Replace("'", "");
			temp = temp.Replace("\"", "");
			temp = temp.Replace("`", "");
			temp = temp.Replace("~", "");
			temp = temp.Replace("^", "");
			temp = temp.Replace("*", "");
			temp = temp.Replace("_", "");
			temp = temp.Replace("+", "");
			temp = temp.Replace("=", "");
			temp = temp.Replace("[", "");
			temp = temp.Replace("]", "");
			temp = temp.Replace("{", "");
			temp = temp.Replace("}", "");
			temp = temp.Replace("|", "");
			temp = temp.Replace("\\", "");

			// The final pass drops anything the list above missed, such as digits, tabs and
			// non-ASCII letters.
			return RemoveNonAlpha(temp.ToString());
		}
		public static string RemoveNonAlpha(string p)
		{
			StringBuilder Message = new StringBuilder(p.Length);
			foreach(char c2 in p)
			{
				// This tests only ASCII ranges, so accented or other Unicode letters are removed.
				if(((c2>='A')&&(c2<='Z')) || ((c2>='a')&&(c2<='z')))
				{
					Message.Append(c2);
				}
			}
			return Message.ToString();
		}
		public static string RemoveNonAlphanumeric(string p)
		{
			StringBuilder Message = new StringBuilder(p.Length);
			foreach(char c2 in p)
			{
				if(((c2>='A')&&(c2<='Z')) || ((c2>='a')&&(c2<='z')) || ((c2>='0') && (c2<='9')))
				{
					Message.Append(c2);
				}
			}
			return Message.ToString();
		}
		public static string Format(string s, int blockSize, bool pad)
		{
			StringBuilder output;
			// Capacity allows one separator per full block. For 10 characters in blocks of 4, that
			// is 12.
			if (blockSize>0) output = new StringBuilder(s.Length + s.Length/blockSize);
			else output = new StringBuilder(s.Length);
			int count = 0;
			foreach(char c in s)
			{
				output.Append(c);
				if (blockSize>0)
				{
					// A space follows every complete block, including the last one. Trim removes
					// it when there is no padding.
					if(++count == blockSize) 
					{
						count = 0;
						output.Append(" "); // Extra space
					}
				}
			}
			if (pad)
			{
				// Fills the last partial block with "_" up to blockSize. The check count > 0 skips
				// padding when the text already ends on a block boundary.
				while(count > 0 && count < blockSize)
				{
					output.Append("_");
					count++;
				}
			}
			return output.ToString().Trim();
		}
	}
}

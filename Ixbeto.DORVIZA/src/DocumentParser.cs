using System;
using System.Text;
using System.Data;
using System.Security.Permissions;
using Ixbeto.DORVIZA.Config;

namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// This class is used to handle document page transformations.
	/// </summary>
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
	public class DocumentParser
	{
		/// <summary>
		/// Matched case-sensitively by parseUpArrows, so an image name written in another case is
		/// not removed.
		/// </summary>
		private static string UP_ARROW = "up-link.gif";
		
		///<summary>
		///If you need to run a special routine on the HTML content before it's returned, this is the place.
		///</summary>
		public static byte[] ParseForExport(Document doc)
		{
			//Get the raw document content (HTML)
			byte[] rawBytes = doc.Content;

			string rawData = Encoding.UTF8.GetString(rawBytes);

			//Parse stuff
			string result = rawData;
			// Order matters: the arrow tables go first so removeOuterTable counts tables and cells
			// on the page without them, and links are stripped last so removeLinks never scans
			// markup that is about to be cut.
			result = parseUpArrows(result);
			result = removeOuterTable(result);
			result = removeLinks(result);

			//Return the data as UTF-8 encoded bytes
			return Encoding.UTF8.GetBytes(result);
		}

		/// <summary>
		/// Strip out the first actual content table from the document,
		/// and the last table (which is only used for presentation).
		/// </summary>
		private static string removeOuterTable(string raw)
		{
			//Make sure this isn't an MHT since, by row, the content is already split
			if(Utilities.IsContentMHTML(raw))
				return raw;

			//Select the first <td find the first <td after that, then find the > after that
			int startOfContent = raw.ToLower().IndexOf("<td");
			// The second "<td" marks the first content cell; the first belongs to the layout
			// table. If there is no "<td" at all, the -1 + 1 search starts again from 0.
			startOfContent = raw.ToLower().IndexOf("<td", startOfContent + 1);

			// Because of the += 1 that follows, startOfContent can never be -1 by the time it is
			// checked; a missing ">" gives 0.
			startOfContent = raw.ToLower().IndexOf(">", startOfContent + 1);

			//increment one so startOfContent is the first index USED in the StringBuilder
			startOfContent += 1;

			//Shouldn't be -1
			if(startOfContent == -1)
				return raw;

			//Select the last </td
			int lastIndex = raw.ToLower().LastIndexOf("</td");

			//Select the 2nd to last </td; a page without one is returned as it is below
			if (lastIndex > 0)
				lastIndex = raw.ToLower().LastIndexOf("</td", lastIndex - 1);

			//Check for -1
			if(lastIndex == -1)
				return raw;

			//select the first <table before startOfContent
			int endOfBeginning = raw.ToLower().IndexOf("<table");
			// Removal runs from the first "<table" up to and including the ">" of the second
			// cell's tag, e.g. "<table><tr><td>" at 0 and content at 15 removes 15 chars.
			if(endOfBeginning == -1)
				return raw;

			//Get the number of chars between <table - (startOfContent - 1)
			int numCharsToRemove = startOfContent - endOfBeginning;

			//Remove those chars from the raw data
			raw = raw.Remove(endOfBeginning, numCharsToRemove);

			//Since this content will be removed first, the "lastIndex" will be moved back numCharsToRemove
			lastIndex -= numCharsToRemove;

			//Beginning of the end tag
			int beginEndTag = raw.ToLower().LastIndexOf("</table");
			// lastIndex was shifted back by the removed prefix, so both indices now refer to the
			// shortened string; the cut keeps "</td" onward only from the final "</table".
			if(beginEndTag == -1)
				return raw;

			//Cut up the raw data
			raw = raw.Remove(lastIndex, beginEndTag - lastIndex);
			
			//Return the result
			return raw;
		}

		/// <summary>
		/// Removes each whole table that contains the up-arrow image, one per call, recursing until
		/// no arrow is left. "&lt;/table&gt;" is searched lowercase, and the +8 is its length.
		/// </summary>
		private static string parseUpArrows(string raw)
		{
			//Look for the UP_ARROW
			int upIndex = raw.IndexOf(UP_ARROW, 0);

			//Continue if it was found
			if(upIndex > -1)
			{
				//Find the closing </table tag
				int closeTag = raw.ToLower().IndexOf("</table>", upIndex);

				//If it wasn't found, return the raw data
				if(closeTag == -1) return raw;

				//add 8 so the closing </table> is included
				closeTag += 8;

				//Find the nearest opening <table tag
				int openTag = raw.ToLower().LastIndexOf("<table", upIndex);

				//If it wasn't found, return the raw data
				if(openTag == -1)
					return raw;

				//Get rid of it
				raw = raw.Remove(openTag, (closeTag - openTag));

				//Recursivly process the document
				return parseUpArrows(raw);
			}
			else
			{
				//If no arrows were found, return the raw data
				return raw;
			}
		}

		/// <summary>
		/// Strips the first "&lt;a" opening tag found per call and recurses until none remain. Any
		/// tag starting with "&lt;a" (such as "&lt;abbr" or "&lt;area") also matches, and closing
		/// tags are removed only in the two exact cases shown.
		/// </summary>
		private static string removeLinks(string raw)
		{
			//Get rid of:
			//	<a ...>, </a>
			//	<A ...>, </A>
			
			//Find the openning tag
			int openTagIndex = raw.ToLower().IndexOf("<a");

			//If it wasn't found, return the raw data
			if(openTagIndex == -1) return raw;

			//Find the end of the opening tag
			int closingTag = raw.ToLower().IndexOf(">", openTagIndex);

			//if it wasn't found, or if it moves the beginning index forward, return the raw data
			if(closingTag <= openTagIndex) return raw;

			//Remove the chars between these tags			
			raw = raw.Remove(openTagIndex, closingTag - openTagIndex + 1);

			//Replace the </A> and </a> with empty
			raw = raw.Replace("</a>", "");
			// Mixed-case closing tags such as "</A " or "</a >" are left in place.
			raw = raw.Replace("</A>", "");

			//Recursivly call the function
			return removeLinks(raw);
		}
	}
}

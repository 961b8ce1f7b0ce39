/*
 * Looks up URI prefixes by byte code and extracts web links from text. UriMap reads a fixed table
 * of codes 0 to 35 and returns null for any other code. GetUrls finds addresses with the same
 * pattern as LabelWithUrlConverter and returns them as absolute Uri objects.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Cyvito.Helpers
{
	public class UrlHelper
	{
		private static readonly Dictionary<byte, string> MAP = new Dictionary<byte, string>
		{
			[00] = "",
			[01] = "http://www.",
			[02] = "https://www.",
			[03] = "http://",
			[04] = "https://",
			[05] = "tel:",
			[06] = "mailto:",
			[07] = "ftp://anonymous:anonymous@",
			[08] = "ftp://ftp.",
			[09] = "ftps://",
			[10] = "sftp://",
			[11] = "smb://",
			[12] = "nfs://",
			[13] = "ftp://",
			[14] = "dav://",
			[15] = "news:",
			[16] = "telnet://",
			[17] = "imap:",
			[18] = "rtsp://",
			[19] = "urn:",
			[20] = "pop:",
			[21] = "sip:",
			[22] = "sips:",
			[23] = "tftp:",
			[24] = "btspp://",
			[25] = "btl2cap://",
			[26] = "btgoep://",
			[27] = "tcpobex://",
			[28] = "irdaobex://",
			[29] = "file://",
			[30] = "urn:epc:id:",
			[31] = "urn:epc:tag:",
			[32] = "urn:epc:pat:",
			[33] = "urn:epc:raw:",
			[34] = "urn:epc:",
			[35] = "urn:nfc:",
		};

		public static string UriMap(byte code)
		{
			// TryGetValue leaves val null when the code is absent.
			MAP.TryGetValue(code, out var val);
			return val;
		}

		private const string spanPattern = @"\b(?:https?://|www\.)\S+\b";

		/// <summary>
		/// Text with no match gives an empty list, and a null string throws in Matches. Duplicates
		/// are kept, one Uri per match.
		/// </summary>
		public static List<Uri> GetUrls(string rawText)
		{
			var regex = new Regex(spanPattern, RegexOptions.Singleline);
			var matches = regex.Matches(rawText);

			var links = new List<Uri>();
			foreach (Match match in matches)
			{
				// A match without a scheme is given http://, and text that cannot be parsed
				// as an absolute Uri is skipped.
				var value = match.Value.StartsWith("www.", StringComparison.Ordinal) ? "http://" + match.Value : match.Value;
				if (Uri.TryCreate(value, UriKind.Absolute, out var uri))
					links.Add(uri);
			}

			return links;
		}
	}
}

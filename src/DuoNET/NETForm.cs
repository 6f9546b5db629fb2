/*
 * Builds a WWWForm whose "checksum" field is the lowercase hex MD5 of every value added through
 * AddFieldWithChecksum, joined in order with no separator; keys are not part of the input.
 * AddChecksum has to be called after the last checksummed field.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace DuoNET
{
	/// <summary>
	/// Form whose field values, in the order added, make the input of an MD5 checksum field.
	/// </summary>
	public class NETForm : WWWForm
	{
		StringBuilder checksumInput = new StringBuilder();

		public void AddFieldWithChecksum(string key, string value)
		{
			AddField(key, value);
			checksumInput.Append(value);
		}

		/// <summary>
		/// Invariant culture keeps the text the same on every device locale, such as 1.5 rather
		/// than "1,5".
		/// </summary>
		public void AddFieldWithChecksum(string key, int value) { AddFieldWithChecksum(key, value.ToString(CultureInfo.InvariantCulture)); }
		public void AddFieldWithChecksum(string key, long value) { AddFieldWithChecksum(key, value.ToString(CultureInfo.InvariantCulture)); }
		public void AddFieldWithChecksum(string key, float value) { AddFieldWithChecksum(key, value.ToString(CultureInfo.InvariantCulture)); }
		public void AddFieldWithChecksum(string key, bool value) { AddFieldWithChecksum(key, value.ToString(CultureInfo.InvariantCulture)); }

		public void AddChecksum()
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(checksumInput.ToString()));
			AddField("checksum", Convert.ToHexString(hash).ToLowerInvariant());
		}
	}
}

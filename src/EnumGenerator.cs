using UnityEngine;

/// <summary>
/// Builds the source text of an enum declaration from an enum name and its value names.
/// </summary>
public static class EnumGenerator
{
	private const string EnumFormat = "public enum {0} {{ {1} }}";
	private const string EnumDelimiter = ", ";

	public static string GenerateEnum(string enumName, string[] enums)
	{
		// Doubled braces are literal: ("eColors", ["Red", "Green"]) gives "public enum eColors {
		// Red, Green }". Names are not validated.
		return string.Format(EnumFormat, enumName, string.Join(EnumDelimiter, enums));
	}
}

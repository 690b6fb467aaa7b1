/*
 * Small text helpers.
 */
using System.Text;

public class Utils {
	
	/// <summary>
	/// Puts a space before each inner capital, so "VeryLow" gives "Very Low".
	/// </summary>
	public static string Spacer(string text) {
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < text.Length; i++) {
			if (i > 0 && char.IsUpper(text[i])) {
				result.Append(' ');
			}
			result.Append(text[i]);
		}
		return result.ToString();
	}
}

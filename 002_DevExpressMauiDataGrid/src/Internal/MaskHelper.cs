/*
 * Applies an edit mask to a raw string for display. In the mask, '0' takes a digit, 'L' a letter
 * and 'C' any character; a backslash makes the next mask character literal, and every other mask
 * character is a literal.
 */
using System.Text;

namespace DevExpress.Maui.DataGrid.Internal {
	public static class MaskHelper {
		const char DigitSymbol = '0';
		const char LetterSymbol = 'L';
		const char AnySymbol = 'C';
		const char ShieldingSymbol = '\\';

		public static string GetDisplayText(string mask, char placeholderChar, string value) {
			var result = new StringBuilder();
			int maskIndex = 0;
			int valueIndex = 0;
			// Example: mask "000-00", placeholder '_' and value "12345" give "123-45"; the literal
			// '-' is written without consuming the '4'.
			while(maskIndex < mask.Length) {
				bool isExactSymbol = false;
				if(mask[maskIndex] == ShieldingSymbol) {
					maskIndex++;
					isExactSymbol = true;
				}
				char maskSymbol = mask[maskIndex];
				if(!isExactSymbol) isExactSymbol = maskSymbol != DigitSymbol && maskSymbol != LetterSymbol && maskSymbol != AnySymbol;
				// With a one-character value, literals never consume input and are all written
				// unchanged.
				if(value.Length == 1 && isExactSymbol) {
					result.Append(maskSymbol);
					maskIndex++;
					continue;
				}

				// Once the value runs out, each remaining position shows its literal or the
				// placeholder; an empty value with "00-00" gives "__-__".
				if(valueIndex == value.Length) {
					result.Append(isExactSymbol ? maskSymbol : placeholderChar);
					maskIndex++;
				}
				while(valueIndex < value.Length) {
					char valueSymbol = value[valueIndex];
					if(Accept(maskSymbol, isExactSymbol, valueSymbol)) {
						result.Append(valueSymbol);
						valueIndex++;
						maskIndex++;
						break;
					}
					if(isExactSymbol) {
						result.Append(maskSymbol);
						maskIndex++;
						break;
					}
					if(valueSymbol == placeholderChar) {
						result.Append(valueSymbol);
						maskIndex++;
						valueIndex++;
						break;
					}
					else {
						// A rejected character drops the rest of the value, so mask "000" with
						// "1a2" gives "1__".
						valueIndex = value.Length;
					}
				}
			}
			return result.ToString();
		}
		static bool Accept(char maskSymbol, bool isExactSymbol, char character) {
			if(isExactSymbol) return maskSymbol == character;
			switch(maskSymbol) {
				case DigitSymbol:
					return char.IsDigit(character);
				case LetterSymbol:
					return char.IsLetter(character);
			}
			// 'C' accepts any character.
			return true;
		}
	}
}

using System;
using System.Text.RegularExpressions;

namespace DevExpress.Maui.Core.Internal
{
    public static class SplitStringHelper
    {
        /// <summary>
        /// "FirstName" becomes "First Name".
        /// </summary>
        static Regex lowerUpperBoundary = new Regex(@"(\p{Ll})(\p{Lu})");
        /// <summary>
        /// Runs after lowerUpperBoundary and splits a capital run from the next word, so "XMLFile" becomes "XML
        /// File". The next word needs at least two lowercase letters.
        /// </summary>
        static Regex capitalRunBoundary = new Regex(@"(\p{Lu}{2})(\p{Lu}\p{Ll}{2})");
        public static string SplitPascalCaseString(string value) {
            if(value == null)
                return string.Empty;
            value = lowerUpperBoundary.Replace(value, "$1 $2");
            value = capitalRunBoundary.Replace(value, "$1 $2");
            return value;
        }
    }
}

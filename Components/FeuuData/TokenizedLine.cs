/*
 * Holds one parsed line: its token type, keyword tokens, parameters and source line number. A new
 * line starts as Invalid with line number -1 and empty lists.
 */
using System.Collections.Generic;
using static FeuuData.FirmwareHeaderFile;

namespace FeuuData
{
    internal class TokenizedLine
    {
        internal Tokens LineType;
        internal List<Tokens> KeywordTokens;
        internal List<string> Parameters;
        internal int SourceLineNum;
        public TokenizedLine()
        {
            this.LineType = Tokens.Invalid;
            this.Parameters = new List<string>();
            this.SourceLineNum = -1;
            this.KeywordTokens = new List<Tokens>();
        }
        /// <summary>
        /// List.ToString returns the list's type name, so this prints the line type followed by
        /// that name rather than the parameter values.
        /// </summary>
        public override string ToString()
        {
            return this.LineType.ToString()+ "," + Parameters?.ToString();
        }
    }
}

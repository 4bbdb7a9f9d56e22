using System;

namespace TMPro
{
    /// <summary>
    /// Input Field Decimal Number Validator
    /// </summary>
    [Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            // Only ASCII digits are accepted; pos moves past the accepted character.
            if (ch >= '0' && ch <= '9')
            {
                text = text.Insert(pos, ch.ToString());
                pos += 1;
                return ch;
            }

            // Returning zero rejects the character.
            return (char)0;
        }
    }
}

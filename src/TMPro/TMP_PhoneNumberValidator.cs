/*
 * Rejects non-digits and appends each digit to the end of the text, adding the punctuation of a
 * "(ddd) ddd-dddd" layout at fixed lengths, then sets the caret from the current length. Typing
 * ten digits from empty gives "(555) 123-4567" with pos 14.
 */
using System;
using UnityEngine;

namespace TMPro
{
    /// <summary>
    /// Input Field Phone Number Validator
    /// </summary>
    [Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            // Allow digits 0 to 9
            if (ch < '0' || ch > '9')
                return (char)0;

            int length = text.Length;

            // Only the case equal to the original length appends; every case sets pos, so the case
            // for the current length sets it last.
            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    case 0:
                        if (i == length)
                            text += "(" + ch;

                        pos = 2;
                        break;
                    case 1:
                        if (i == length)
                            text += ch;

                        pos = 2;
                        break;
                    case 2:
                        if (i == length)
                            text += ch;

                        pos = 3;
                        break;
                    case 3:
                        // At length 3, "(555" becomes "(555) " with pos 6, so the next digit
                        // starts the second group.
                        if (i == length)
                            text += ch + ") ";
                        pos = 6;
                        break;
                    // Cases 1, 4, 5 and 9 only meet lengths that typing from empty never produces;
                    // e.g. "(555" of length 4 becomes "(555) 1".
                    case 4:
                        if (i == length)
                            text += ") " + ch;
                        pos = 7;
                        break;
                    case 5:
                        if (i == length)
                            text += " " + ch;
                        pos = 7;
                        break;
                    case 6:
                        if (i == length)
                            text += ch;

                        pos = 7;
                        break;
                    case 7:
                        if (i == length)
                            text += ch;

                        pos = 8;
                        break;
                    case 8:
                        // At length 8, "(555) 123" gets the digit and a dash, leaving pos 10.
                        if (i == length)
                            text += ch + "-";

                        pos = 10;
                        break;
                    case 9:
                        if (i == length)
                            text += "-" + ch;

                        pos = 11;
                        break;
                    case 10:
                        if (i == length)
                            text += ch;

                        pos = 11;
                        break;
                    case 11:
                        if (i == length)
                            text += ch;

                        pos = 12;
                        break;
                    case 12:
                        if (i == length)
                            text += ch;

                        pos = 13;
                        break;
                    case 13:
                        if (i == length)
                            text += ch;

                        pos = 14;
                        break;
                }
            }

            // Past 13 characters no case appends, yet ch is still returned with pos 14.
            return ch;
        }

    }
}

// Stand-in for TextMesh Pro's input validator base, which the engine's input fields call.
namespace TMPro
{
    public abstract class TMP_InputValidator
    {
        /// <summary>
        /// Called for each character typed; the validator writes text and the caret itself and
        /// returns the character taken, or 0 to refuse it.
        /// </summary>
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}

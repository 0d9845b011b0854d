/*
 * Sends VT100/ANSI escape sequences as ASCII bytes to a stream given by the caller, so the
 * terminal at the other end moves its cursor, clears, styles and colours text. Every method goes
 * through PutString, which encodes the text and writes it to OutputStream. The class keeps no
 * screen or attribute state of its own, so the terminal's state is whatever was sent last. The
 * format constants get their numbers through string.Format before sending.
 */
using System;
using System.IO;
using System.Text;

namespace Zennotia.CalApp.Common
{
    public class VT100
    {
        /// <summary>
        /// VT100 Control Signals
        /// </summary>
        public const string ATTRIBUTE_SAVE = "\u001b7";
        public const string ATTRIBUTE_RESTORE = "\u001b8";
        public const string NEXT_LINE = "\u001bE";
        /// <summary>
        /// CSI s and CSI u save and restore only the cursor position. ESC 7 and ESC 8 above also
        /// store attributes.
        /// </summary>
        public const string CURSOR_SAVE = "\x1b[s";
        public const string CURSOR_RESTORE = "\x1b[u";
        public const string CURSOR_HIDE = "\x1b[?25l";
        public const string CURSOR_SHOW = "\x1b[?25h";
        public const string CURSOR_HOME = "\x1b[H";
        /// <summary>
        /// {0} is the row and {1} the column, both 1-based. MoveCursor(1, 1) therefore sends the
        /// same position as CURSOR_HOME.
        /// </summary>
        public const string CURSOR_POS_FORMAT = "\x1b[{0};{1}H";
        public const string CURSOR_COL_FORMAT = "\x1b[{0}G";
        /// <summary>
        /// ESC c is a full terminal reset, which clears the screen and all modes.
        /// </summary>
        public const string RESET = "\u001bc";
        /// <summary>
        /// With auto-wrap off, text past the last column overwrites that column instead of moving
        /// on to the next line.
        /// </summary>
        public const string WRAP_ON = "\x1b[?7h";
        public const string WRAP_OFF = "\x1b[?7l";

        // Modes
        [Flags]
        public enum FontAttribute
        {
            Reset = 0x0000,
            Bold = 0x0001,
            Dim = 0x0002,
            Underline = 0x0004,
            Invert = 0x0008,
            Invisible = 0x0010
        }

        public const string FONT_RESET = "\x1b[0m";
        public const string FONT_BOLD = "\x1b[1m";
        public const string FONT_DIM = "\x1b[2m";
        public const string FONT_UNDERLINE = "\x1b[4m";
        public const string FONT_INVERT = "\x1b[7m";
        public const string FONT_INVISIBLE = "\x1b[8m";

        public const string CLEAR_SCREEN = "\x1b[2J";

        /// <summary>
        /// Each value is the digit that follows 3 (foreground) or 4 (background) in the colour
        /// code. 9 selects the terminal's default colour.
        /// </summary>
        public enum ColorSet
        {
            Black   = 0,
            Red     = 1,
            Green   = 2,
            Yellow  = 3,
            Blue    = 4,
            Magenta = 5,
            Cyan    = 6,
            White   = 7,
            Default = 9
        }

        // Background and foreground color formatting, {0} set to ColorSet
        public const string BACKROUND_COLOR_FORMAT = "\x1b[4{0}m";
        /// <summary>
        /// SetForegroundColor(ColorSet.Blue) sends ESC[34m, and SetBackgroundColor(ColorSet.Blue)
        /// sends ESC[44m.
        /// </summary>
        public const string FOREROUND_COLOR_FORMAT = "\x1b[3{0}m";

        /// <summary>
        /// It must be writable. It is public, so callers can redirect output after construction.
        /// </summary>
        public Stream OutputStream;

        /// <summary>
        /// Initializes a new instance of the VT100 class.
        /// </summary>
        /// <param name="outputStream">Stream used for all I/O</param>
        public VT100(Stream outputStream)
        {
            OutputStream = outputStream;
        }

        public void PutString(string str)
        {
            // Encoding.ASCII turns any character above 127 into '?', so only plain ASCII text
            // arrives intact.
            byte[] data = Encoding.ASCII.GetBytes(str);
            OutputStream.Write(data, 0, data.Length);
        }

        public void PutString(string str, int row, int col)
        {
            MoveCursor(row, col);
            PutString(str);
        }


        /// <summary>
        /// Move the cursor to the specified row and column
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        public void MoveCursor(int row, int col)
        {
            // MoveCursor(5, 10) sends ESC[5;10H.
            string position = string.Format(CURSOR_POS_FORMAT, row, col);  
            PutString(position);
        }

        /// <summary>
        /// Move the cursor column
        /// </summary>
        /// <param name="col">Col to move to</param>
        public void MoveCursorCol(int col)
        {
            string position = string.Format(CURSOR_COL_FORMAT, col);
            PutString(position);
        }

        /// <summary>
        /// Clear the entire screen
        /// </summary>
        public void ClearScreen()
        {
            PutString(CLEAR_SCREEN);
        }

        /// <summary>
        /// Move to the next line
        /// </summary>
        public void NextLine()
        {
            // ESC E moves to the first column of the next line and scrolls when at the bottom.
            PutString(NEXT_LINE);
        }

        public void SetFont(FontAttribute fontAttr)
        {
            // Reset is a special case
            if (fontAttr == FontAttribute.Reset)
            {
                // Reset is zero, so none of the bit tests below would match and nothing would be
                // sent. It is handled first to send ESC[0m.
                PutString(FONT_RESET);
                return;
            }

            // Flags only add to what is already set. Bold|Underline sends ESC[1m then ESC[4m, and
            // attributes set earlier stay on until Reset.
            if ((fontAttr & FontAttribute.Bold) == FontAttribute.Bold)
                PutString(FONT_BOLD);

            if ((fontAttr & FontAttribute.Dim) == FontAttribute.Dim)
                PutString(FONT_DIM);

            if ((fontAttr & FontAttribute.Underline) == FontAttribute.Underline)
                PutString(FONT_UNDERLINE);

            if ((fontAttr & FontAttribute.Invert) == FontAttribute.Invert)
                PutString(FONT_INVERT);

            if ((fontAttr & FontAttribute.Invisible) == FontAttribute.Invisible)
                PutString(FONT_INVISIBLE);
        }

        public void SetForegroundColor(ColorSet color)
        {
            // The int cast makes string.Format insert the digit rather than the enum name.
            string code = string.Format(FOREROUND_COLOR_FORMAT, (int)color);
            PutString(code);
        }

        public void SetBackgroundColor(ColorSet color)
        {
            string code = string.Format(BACKROUND_COLOR_FORMAT, (int)color);
            PutString(code);
        }

        public void SaveAttribute()
        {
            PutString(ATTRIBUTE_SAVE);
        }

        public void RestoreAttribute()
        {
            PutString(ATTRIBUTE_RESTORE);
        }

        public void SaveCursor()
        {
            PutString(CURSOR_SAVE);
        }

        public void RestoreCursor()
        {
            PutString(CURSOR_RESTORE);
        }

        public void HideCursor()
        {
            PutString(CURSOR_HIDE);
        }

        public void ShowCursor()
        {
            PutString(CURSOR_SHOW);
        }

        public void ResetDevice()
        {
            PutString(RESET);
        }

        public void CursorHome()
        {
            PutString(CURSOR_HOME);
        }
    }
}

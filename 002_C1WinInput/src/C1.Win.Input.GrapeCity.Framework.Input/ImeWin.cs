using System;
using System.Windows.Forms;
using System.Drawing;
using C1.Framework.Drawing.Gdi;

namespace C1.Win.Input.GrapeCity.Framework.Input
{
    #region supporting structure.

    public sealed partial class Ime : IDisposable
    {
        /// <summary>
        /// Represents a clause of a composition string.
        /// </summary>
        public struct ImeCompositionClause
        {
            /// <summary>
            /// Start and Length are not validated when stored. A bad pair only fails later, when
            /// GetClauseString calls Substring.
            /// </summary>
            private int _start;
            private int _length;

            /// <summary>
            /// Create a ImeCompositionClasue.
            /// </summary>
            /// <param name="start">start of the clause in composition string.</param>
            /// <param name="length">length of the clause.</param>
            public ImeCompositionClause(int start, int length)
            {
                // Start is an offset into the composition string, and Length is a count of
                // characters from that offset. Neither is checked against any string here.
                _start = start;
                _length = length;
            }

            /// <summary>
            /// Gets start of the compositon clause.
            /// </summary>
            public int Start { get { return _start; } }
            /// <summary>
            /// Gets length of the compositon clause.
            /// </summary>
            public int Length { get { return _length; } }

            /// <summary>
            /// Gets the string of the composition clause.
            /// </summary>
            /// <param name="compositionString">composition of the composition clause.</param>
            /// <returns>the string of the clause.</returns>
            public string GetClauseString(string compositionString)
            {
                // Substring throws ArgumentOutOfRangeException unless Start and Length both fit
                // inside compositionString, so a clause must only be applied to the composition
                // string it was read from. For example, clause (2, 3) on "abcdef" returns "cde",
                // while clause (4, 3) on the same string throws because 4 + 3 exceeds its length
                // of 6.
                return compositionString.Substring(_start, _length);
            }
        }

        /// <summary>
        /// Represents a composition changed event.
        /// </summary>
        public class ImeCompositionChangedEventArgs : EventArgs
        {
            private char _latestCharacter;
            /// <summary>
            /// ImeCompositionDetails is a flags enum, so one event can report several changed parts
            /// at once, for example String | Attribute | Clause, which is 0x0038.
            /// </summary>
            private ImeCompositionDetails _details;

            /// <summary>
            /// Create a ImeCompositionChangedEventArgs.
            /// </summary>
            /// <param name="lastestCharacter">The latest character to change the composition.</param>
            /// <param name="detials">Details of the changing.</param>
            public ImeCompositionChangedEventArgs(char lastestCharacter, ImeCompositionDetails detials)
            {
                // Both values are stored as given and exposed read-only, so the event arguments
                // cannot be altered after construction.
                _latestCharacter = lastestCharacter;
                _details = detials;
            }

            /// <summary>
            /// Gets the latest character
            /// </summary>
            public char LatestCharacter { get { return _latestCharacter; } }
            /// <summary>
            /// Gets the details.
            /// </summary>
            public ImeCompositionDetails Details { get { return _details; } }
        }

        #region Ime.ImeCandidateList

        /// <summary>
        /// Represents candidate list of IME.
        /// </summary>
        public sealed class ImeCandidateList
        {
            #region Ime.ImeCandidateList's Constructor

            /// <summary>
            /// The style describes the kind of the whole list. Empty pairs Unknown with a null
            /// candidate array.
            /// </summary>
            private ImeCandidateListStyle _style;

            /// <summary>
            /// Create a ImeCandidateList.
            /// </summary>
            /// <param name="style">The style of the candidate list.</param>
            /// <param name="candidates">The candidates.</param>
            public ImeCandidateList(ImeCandidateListStyle style, string[] candidates)
            {
                _style = style;
                // The array is kept by reference without copying or validation. Null is accepted
                // and behaves as an empty list in Count and in the indexer.
                _candidates = candidates;
            }

            #endregion

            #region Ime.ImeCandidateList's Method

            #region Ime.ImeCandidateList's Properties

            /// <summary>
            /// Gets style of the candidates list.
            /// </summary>
            public ImeCandidateListStyle Style
            {
                get { return _style; }
            }
            /// <summary>
            /// Gets the count of the candidates.
            /// </summary>
            public int Count
            {
                // A null _candidates counts as zero candidates. This is what makes Empty, which is
                // built with null, report a count of 0.
                get { return _candidates == null ? 0 : _candidates.Length; }
            }
            /// <summary>
            /// Gets a candidate at the specific index.
            /// </summary>
            /// <param name="index">the index of the specific candidate</param>
            public string this[int index]
            {
                get
                {
                    // A null candidate array means the list is empty and Count is 0, so every
                    // index is out of range. This check reports that as
                    // ArgumentOutOfRangeException rather than letting the array access fail on
                    // null.
                    if (_candidates == null)
                        throw new ArgumentOutOfRangeException();
                    // The index must lie in 0 to Count - 1. A bad index on a non-null array is
                    // rejected by the array itself, not by this getter.
                    return _candidates[index];
                }
            }

            #endregion

            #endregion

            #region Ime.ImeCandidateList's Field

            /// <summary>
            /// Represents an empty ImeCandidateList.
            /// </summary>
            public static readonly ImeCandidateList Empty = new ImeCandidateList(ImeCandidateListStyle.Unknown, null);
            /// <summary>
            /// inner candidates.
            /// </summary>
            public string[] _candidates;

            #endregion
        }

        #endregion

        #region Ime.ImeCandidateWindowsEventArgs

        /// <summary>
        /// Represents the event arguments for candidate windows event.
        /// </summary>
        public class ImeCandidateWindowsEventArgs : EventArgs
        {
            /// <summary>
            /// This field is never null after construction, because the constructor replaces a null
            /// argument with an empty array.
            /// </summary>
            private int[] _indices;

            /// <summary>
            /// Create a ImeCandidateWindowsEventArgs.
            /// </summary>
            /// <param name="indices">indices of the candiates windows.</param>
            public ImeCandidateWindowsEventArgs(int[] indices)
            {
                // A null argument is normalized to an empty array, so Indices never returns null
                // and handlers can iterate it without a null check.
                if (indices == null)
                {
                    _indices = new int[0];
                }
                else
                {
                    // The caller's array is stored by reference, not copied. Later changes to that
                    // array are therefore visible through Indices.
                    _indices = indices;
                }
            }

            /// <summary>
            /// Gets the indices of the candidates windows.
            /// </summary>
            public int[] Indices
            {
                get { return _indices; }
            }
        }

        #endregion

        #region Ime.ImeWindow

        /// <summary>
        /// Base class for IME windows.
        /// </summary>
        public abstract partial class ImeWindow
        {
            private Ime _device;

            /// <summary>
            /// Gets the IME device of the window belongs to.
            /// </summary>
            public Ime Ime { get { return _device; } }

            /// <summary>
            /// The base implementation ignores every message. Derived windows override this to
            /// react to the messages routed to them.
            /// </summary>
            internal virtual void DispatchMessage(ref System.Windows.Forms.Message m)
            {
            }

            /// <summary>
            /// Show the window.
            /// </summary>
            public void Show()
            {
                // Show and Hide only set the abstract Visible property, so a derived window
                // implements the actual showing and hiding in its Visible setter.
                Visible = true;
            }
            /// <summary>
            /// Hide the window.
            /// </summary>
            public void Hide()
            {
                // Hide is the exact counterpart of Show. Both calls rely on the derived Visible
                // setter and do nothing else.
                Visible = false;
            }

            /// <summary>
            /// Whether the window is visible.
            /// </summary>
            public abstract bool Visible { get; set; }
            /// <summary>
            /// Gets or sets the position of the window's client area.
            /// </summary>
            public abstract System.Drawing.Point Position { get; set; }
        }

        #endregion

        #endregion

        #region Supporting enumerations

        /// <summary>
        /// Specify attribute of composition characters.
        /// </summary>
        public enum ImeCompositionAttribute : byte
        {
            /// <summary>
            /// The character is entering, can be altered.
            /// </summary>
            Input,
            /// <summary>
            /// This segment is converted, not yet finialized.
            /// </summary>
            TargetConverted,
            /// <summary>
            /// This segment is converted, not selected and yet unconverted.
            /// </summary>
            Converted,
            /// <summary>
            /// This segment is not converted yet.
            /// </summary>
            TargetNotConverted,
            /// <summary>
            /// This segment will be ignored by IME.
            /// </summary>
            InputError,
            /// <summary>
            /// This segment is finalized.
            /// </summary>
            FixedConverted,
        }
        /// <summary>
        /// Specify details of composition changing.
        /// </summary>
        [Flags]
        public enum ImeCompositionDetails
        {
            /// <summary>
            /// Changed reading string.
            /// </summary>
            ReadingString = 0x0001,
            /// <summary>
            /// Changed attribute of reading string.
            /// </summary>
            ReadingAttribute = 0x0002,
            /// <summary>
            /// Changed clause of reading string.
            /// </summary>
            ReadingClause = 0x0004,
            /// <summary>
            /// Changed the composition string.
            /// </summary>
            String = 0x0008,
            /// <summary>
            /// Changed the attribute of the composition string.
            /// </summary>
            Attribute = 0x0010,
            /// <summary>
            /// Changed the clause of the composition string.
            /// </summary>
            Clause = 0x0020,
            /// <summary>
            /// Changed the cursor position of the composition window.
            /// </summary>
            CursorPosition = 0x0080,
            /// <summary>
            /// Changed the delta start of the composition string.
            /// </summary>
            DeltaStart = 0x0100,
            /// <summary>
            /// Changed the result reading string.
            /// </summary>
            ResultReadingString = 0x0200,
            /// <summary>
            /// Changed the result reading clause.
            /// </summary>
            ResultReadingClause = 0x0400,
            /// <summary>
            /// Changed the result.
            /// </summary>
            ResultString = 0x0800,
            /// <summary>
            /// Changed the clause of the result.
            /// </summary>
            ResultClause = 0x1000,
        }
        /// <summary>
        /// Ime converstion mode.
        /// </summary>
        [Flags]
        public enum ImeConversionMode
        {
            /// <summary>
            /// Mask of the language mode.
            /// </summary>
            Language = 0x0003,
            /// <summary>
            /// Alphanumeric (Latin) mode.
            /// </summary>
            Alphanumeric = 0x0000,
            /// <summary>
            /// Native code mode. 
            /// 
            /// Chinese
            /// Hangeul
            /// Hangul
            /// Japanese
            /// </summary>
            Native = 0x0001,
            /// <summary>
            /// Native code mode. 
            /// 
            /// Chinese
            /// Hangeul
            /// Hangul
            /// Japanese
            /// </summary>
            Chinese = 0x0001,
            /// <summary>
            /// Native code mode. 
            /// 
            /// Chinese
            /// Hangeul
            /// Hangul
            /// Japanese
            /// </summary>
            Hangeul = 0x0001,
            /// <summary>
            /// Native code mode. 
            /// 
            /// Chinese
            /// Hangeul
            /// Hangul
            /// Japanese
            /// </summary>
            Hangul = 0x0001,
            /// <summary>
            /// Native code mode. 
            /// 
            /// Chinese
            /// Hangeul
            /// Hangul
            /// Japanese
            /// </summary>
            Japanese = 0x0001,
            /// <summary>
            /// Katakana mode.
            /// </summary>
            Katakana = 0x0002,
            /// <summary>
            /// Full shape mode.
            /// </summary>
            FullShape = 0x0008,
            /// <summary>
            /// Roman character input mode.
            /// </summary>
            Roman = 0x0010,
            /// <summary>
            /// Character codes input mode.
            /// </summary>
            CharCode = 0x0020,
            /// <summary>
            /// Hanja conversion mode. 
            /// 
            /// Japanese
            /// Korean
            /// </summary>
            Hanja = 0x0040,
            /// <summary>
            /// Soft keyboard is open and input through soft keyboard. 
            /// 
            /// This bit is set if and only if soft keyboard is open and allowed. 
            /// When the Windows System soft keyboard is open, 
            /// the system is in this mode when the user typed a character through the soft keyboard.
            /// </summary>
            SoftBoard = 0x0080,
            /// <summary>
            /// No conversion mode.
            /// </summary>
            NoConversion = 0x0100,
            /// <summary>
            /// EUDC conversion mode. 
            /// 
            /// Chinese
            /// Hangeul
            /// Japanese
            /// </summary>
            Eudc = 0x0200,
            /// <summary>
            /// Symbol mode.
            /// </summary>
            Symbol = 0x0400,
        }
        /// <summary>
        /// Represents style of candidate list.
        /// </summary>
        public enum ImeCandidateListStyle
        {
            /// <summary>
            /// Unknown style.
            /// </summary>
            Unknown,
            /// <summary>
            /// Read field list.
            /// </summary>
            Read,
            /// <summary>
            /// Code field list.
            /// </summary>
            Code,
            /// <summary>
            /// Meaning field list.
            /// </summary>
            Meaning,
            /// <summary>
            /// Radical field list.
            /// </summary>
            Radical,
            /// <summary>
            /// Stroke field list.
            /// </summary>
            Stroke,
        }
        /// <summary>
        /// Ime status.
        /// </summary>
        public enum ImeStatus
        {
            /// <summary>
            /// Turn off ime.
            /// </summary>
            Off,
            /// <summary>
            /// Turn on ime.
            /// </summary>
            On,
        }
        /// <summary>
        /// Ime sentence mode.
        /// </summary>
        [Flags]
        public enum ImeSentenceMode
        {
            /// <summary>
            /// None candidate list of words is supported.
            /// </summary>
            None = 0x0000,
            /// <summary>
            /// The list of all clauses dividable and convertable in bunsetsu is supported.
            /// </summary>
            PluralClause = 0x0001,
            /// <summary>
            /// Each word is converted to a character by user explicitly in this mode.
            /// </summary>
            SingleConvert = 0x0002,
            /// <summary>
            /// Converts during input.
            /// </summary>
            Automatic = 0x0004,
            /// <summary>
            /// Show prediction phrase candidate list.
            /// </summary>
            PhrasePredict = 0x0008,
            /// <summary>
            /// Optimises to conversation text field. Such as MS IME 2002.
            /// </summary>
            Conversation = 0x0010,
        }
        #endregion

        #region Delegates

        ///<summary>
        ///Deletate to handling the ImeCompositionChanged Event.
        ///</summary>
        ///<param name="sender">Sender of the Event.</param>
        ///<param name="e">Arguments.</param>
        public delegate void ImeCompositionChangedEventHandler(object sender, Ime.ImeCompositionChangedEventArgs e);
        /// <summary>
        /// Represents the delegate to handle candidate windows event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The arguments.</param>
        public delegate void ImeCandidateWindowsEventHandler(object sender, Ime.ImeCandidateWindowsEventArgs e);

        #endregion
    }
}

/*
 * Splits a byte array into a greedy sequence of literals and back-references, one token per
 * Next_gm call. Each call looks backward from position_pm for earlier copies of the current byte
 * and measures how long each match runs. It then writes either the longest match (offset, length)
 * or a single literal into the caller's LZResultValue_gm, and moves position_pm past what it
 * emitted. Reset_gm rewinds to the start, or swaps in new input and rewinds, so the same instance
 * can be reused.
 */
using System;
using System.Collections;

namespace solroRio.PDFWriter
{
	internal class LZAlgorithm_gm
	{
        #region Members
		/// <summary>
		/// Upper limits on a match's length and distance, and the shortest match worth emitting as
		/// a back-reference.
		/// </summary>
		const int maxLength_pm = 258;
		const int maxOffset_pm = 32768;
		const int minLength_pm = 3;
		/// <summary>
		/// How far back matches are searched, set to windowSize_pm minus maxLength_pm; with
		/// exponent 15 that is 32768 - 258 = 32510 bytes.
		/// </summary>
		int dictionarySize_pm;
		byte[] input_pm;
		ArrayList literalOffsets_pm; 
		int position_pm;
		int windowSize_pm;
        #endregion
        #region Constructors and Finalizers
        internal LZAlgorithm_gm(byte[] input_pm) : this(input_pm, 15)
        {
        }

        internal LZAlgorithm_gm(byte[] input_pm, int windowSizeExponent_pm)
        {
            literalOffsets_pm = new ArrayList();
            // An exponent outside 8..15 is replaced with 15, so a request of 20 gives a 32768-byte
            // window.
            if (windowSizeExponent_pm < 8 || windowSizeExponent_pm > 15)
            {
                windowSizeExponent_pm = 15;
            }
            windowSize_pm = 1 << (windowSizeExponent_pm & 0x001f);
            dictionarySize_pm = windowSize_pm - maxLength_pm;
            Reset_gm(input_pm);
        }
        #endregion
        #region Methods 

        /// <summary>
        /// Fills literalOffsets_pm with every distance i, from 1 up to the smaller of
        /// dictionarySize_pm and position_pm, at which the earlier byte equals the current one. The
        /// list runs nearest first, and at position 0 it stays empty.
        /// </summary>
        void CreateLiteralOffsets_pm(byte literal_pm)
        {
            literalOffsets_pm.Clear();
            int num = (dictionarySize_pm < position_pm) ? dictionarySize_pm : position_pm;
            for (int i = 1; i <= num; i++)
            {
                if (input_pm[position_pm - i] == literal_pm)
                {
                    literalOffsets_pm.Add(i);
                }
            }
        }

        /// <summary>
        /// Counts from 1 because the first byte is already known to match, then compares up to
        /// min(258, bytes left). The source may overlap the current position: at offset 1 over
        /// "aaaa" it reads bytes still ahead, so a run of one repeated byte gives one long match.
        /// </summary>
        int GetMatchLength_pm(int offset_pm)
        {
            int num = input_pm.Length - position_pm;
            int num2 = 1;
            int num3 = (maxLength_pm < num) ? maxLength_pm : num;
            for (int i = 1; i < num3; i++)
            {
                if (input_pm[(position_pm - offset_pm) + i] != input_pm[position_pm + i])
                {
                    break;
                }
                num2++;
            }
            return num2;
        }

        /// <summary>
        /// Returns false without touching resultValue_pm when it is null or the input is used up.
        /// Otherwise it fills resultValue_pm with exactly one token and returns true.
        /// </summary>
        internal bool Next_gm(LZResultValue_gm resultValue_pm)
        {
            if (resultValue_pm == null)
            {
                return false;
            }
            if (position_pm >= input_pm.Length)
            {
                return false;
            }
            byte literal_pm = input_pm[position_pm];
            CreateLiteralOffsets_pm(literal_pm);
            int count = literalOffsets_pm.Count;
            if (count > 0)
            {
                int num2 = 0;
                int length_pm = 0;
                for (int i = 0; i < count; i++)
                {
                    int num4 = GetMatchLength_pm((int)literalOffsets_pm[i]);
                    // The strict > keeps the first, and so the nearest, offset when two candidates
                    // match equally long.
                    if (num4 > length_pm)
                    {
                        num2 = (int)literalOffsets_pm[i];
                        length_pm = num4;
                        if (length_pm > maxLength_pm)
                        {
                            length_pm = maxLength_pm;
                            break;
                        }
                    }
                }
                // A match of 1 or 2 bytes is emitted as the single current byte instead, so only
                // runs of at least 3 bytes become back-references.
                if (length_pm < minLength_pm)
                {
                    length_pm = 1;
                }
                if (length_pm > 1)
                {
                    if (num2 > maxOffset_pm)
                    {
                        throw new Exception("The phrase offset is out of bounds");
                    }
                    resultValue_pm.Offset_gm = num2;
                    resultValue_pm.Length_gm = length_pm;
                    resultValue_pm.IsLiteral_gm = false;
                }
                else
                {
                    resultValue_pm.Literal_gm = literal_pm;
                    resultValue_pm.IsLiteral_gm = true;
                }
                // Advances by the matched length, or by 1 for a literal, so the next call starts
                // right after this token.
                UpdateWindow_pm(length_pm);
                return true;
            }
            resultValue_pm.Literal_gm = literal_pm;
            resultValue_pm.IsLiteral_gm = true;
            UpdateWindow_pm(1);
            return true;
        }

        internal void Reset_gm()
        {
            position_pm = 0;
        }

        /// <summary>
        /// Replaces the input and rewinds to position 0; the literalOffsets_pm list is rebuilt on
        /// every Next_gm call.
        /// </summary>
        internal void Reset_gm(byte[] input)
        {
            input_pm = input;
            Reset_gm();
        }

        void UpdateWindow_pm(int length_pm)
        {
            position_pm += length_pm;
        } 
        #endregion
	}
}

using System;
using System.Collections.Generic;
using System.Collections;

namespace solroRio.DataReports
{
    /// <summary>
    /// Enumerates an array. The length can be passed in the constructor, so that
    /// it iterates only as many times as wanted, not all the way through the array.
    /// </summary>
    public class ArrayEnumerator : IEnumerator
    {
        int _enumFlag;
        int _multiplier;
        Array _copyOfArray;
        /// <summary>
        /// Walks the given array itself, not a copy, so later writes to it are visible.
        /// </summary>
        public ArrayEnumerator(Array arrayToWalk)
        {
            _copyOfArray = arrayToWalk;
            _enumFlag = -1;
            _multiplier = arrayToWalk.Length;
        }

        //Custom Constructor in case you only want a few iterations.
        public ArrayEnumerator(Array arrayToWalk, int iterations)
        {
            _copyOfArray = arrayToWalk;
            _enumFlag = -1;
            // The iteration count must not exceed the array length, or Current fails in GetValue.
            _multiplier = iterations;
        }

        //IEnumerator member
        public void Reset()
        {
            _enumFlag = -1;
        }
        //IEnumerator Member
        public object Current
        {
            get
            {
                if (_enumFlag < 0)
                {
                    throw new InvalidOperationException("InvalidOperation_EnumNotStarted");
                }
                if (_enumFlag >= _multiplier)
                {
                    throw new InvalidOperationException("InvalidOperation_EnumEnded");
                }
                return _copyOfArray.GetValue(_enumFlag);
            }
        }
        //IEnumerator Member
        public bool MoveNext()
        {
            // Once past the end, the index stays at the limit, so MoveNext keeps returning false
            // and Current keeps throwing.
            if (_enumFlag < _multiplier)
            {
                _enumFlag++;
                return (_enumFlag < _multiplier);
            }
            else
            {
                return false;
            }
        }
    }
}

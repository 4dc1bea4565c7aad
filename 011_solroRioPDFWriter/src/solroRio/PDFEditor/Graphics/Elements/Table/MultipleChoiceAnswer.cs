/*
 * Holds one answer text and whether it is checked, for a multiple-choice table element; both
 * values can be changed after construction.
 */
using solroRio.PDFWriter.Element;

namespace solroRio.PDFEditor.Graphics.Elements.Table
{
    public class MultipleChoiceAnswer
    {
        #region Private Variables
        private string _answer;

        private bool _isChecked;
        #endregion

        #region Public Properties
        public string Answer
        {
            get { return _answer; }
            set { _answer = value; }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; }
        }
        #endregion


        /// <summary>
        /// Sets both values through the properties, storing the text as given.
        /// </summary>
        public MultipleChoiceAnswer(string answer, bool isChecked)
        {
            Answer = answer;
            IsChecked = isChecked;
        }

    }
}

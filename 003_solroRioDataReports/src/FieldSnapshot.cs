/*
 * Pairs an obtaDexField with a value captured from it. Capture stores the field's current Value,
 * and IsChanged returns true when the string forms of the captured and current values match,
 * ignoring case.
 */
using System;
namespace solroRio.DataReports
{
    internal class FieldSnapshot
    {
        internal object SnapshotValue;
        private obtaDexField field;
        internal FieldSnapshot(ref obtaDexField source)
        {
            field = source;
        }
        internal obtaDexField SourceField()
        {
            return field;
        }
        internal bool IsChanged()
        {
            return string.Compare(Convert.ToString(SnapshotValue), Convert.ToString(field.Value), true) == 0;
        }
        internal void Capture()
        {
            SnapshotValue = field.Value;
        }
        /// <summary>
        /// The new snapshot wraps the same field but has no captured value until Capture runs on
        /// it.
        /// </summary>
        internal FieldSnapshot Clone()
        {
            return new FieldSnapshot(ref field);
        }
    }
}

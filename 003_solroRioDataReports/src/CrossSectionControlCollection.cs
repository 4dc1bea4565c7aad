using System.Collections;
using System.Collections.Generic;

namespace solroRio.DataReports
{
  /// <summary>
  /// The cross-section controls of a report: boxes and lines that run from a start section to an
  /// end section.
  /// </summary>
  public class CrossSectionControlCollection : IEnumerable
  {
    private List<CrossSectionControl> items_;

    public CrossSectionControlCollection()
    {
      items_ = new List<CrossSectionControl>();
    }

    public int Count
    {
      get { return items_.Count; }
    }

    public CrossSectionControl this[int index]
    {
      get { return items_[index]; }
    }

    public int Add(CrossSectionControl control)
    {
      control.Index = items_.Count;
      items_.Add(control);
      return control.Index;
    }

    public IEnumerator GetEnumerator()
    {
      return items_.GetEnumerator();
    }
  }
}

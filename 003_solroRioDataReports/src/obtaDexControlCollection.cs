using System.Collections;
using System.Collections.Generic;

namespace solroRio.DataReports
{
  /// <summary>
  /// The controls of one section, in design order.
  /// </summary>
  public class obtaDexControlCollection : IEnumerable
  {
    private List<obtaDexControl> items_;

    public obtaDexControlCollection()
    {
      items_ = new List<obtaDexControl>();
    }

    public int Count
    {
      get { return items_.Count; }
    }

    public obtaDexControl this[int index]
    {
      get { return items_[index]; }
    }

    /// <summary>
    /// Appends the control and returns its index, which also becomes the control's Index.
    /// </summary>
    public int Add(obtaDexControl control)
    {
      control.Index = items_.Count;
      items_.Add(control);
      return control.Index;
    }

    public IEnumerator GetEnumerator()
    {
      return items_.GetEnumerator();
    }

    /// <summary>
    /// Orders the controls top to bottom, and left to right on the same top, keeping the design
    /// order of equal positions, and numbers their Index in that order. The run lays rows out in
    /// this order.
    /// </summary>
    internal void a()
    {
      obtaDexControl[] sorted = items_.ToArray();
      int[] order = new int[sorted.Length];
      for (int i = 0; i < order.Length; i++)
        order[i] = i;
      System.Array.Sort(order, delegate (int x, int y)
      {
        int result = sorted[x].Top.CompareTo(sorted[y].Top);
        if (result == 0)
          result = sorted[x].Left.CompareTo(sorted[y].Left);
        return (result != 0) ? result : x.CompareTo(y);
      });
      for (int i = 0; i < order.Length; i++)
      {
        items_[i] = sorted[order[i]];
        items_[i].Index = i;
      }
    }

    /// <summary>
    /// Orders the controls as a() does and hands them out as an array.
    /// </summary>
    internal void a(out obtaDexControl[] controls)
    {
      a();
      controls = items_.ToArray();
    }
  }
}

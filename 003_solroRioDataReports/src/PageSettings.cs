/*
 * Holds a report's page setup and turns it into sizes. The paper kind picks a size from one table
 * of paper sizes, built on first use and shared by all instances; Custom, or a kind without an
 * entry, falls back to the stored width and height. b() combines that size with orientation and
 * margins into the printable width in inches. The ShouldSerialize methods pair with the properties
 * so that a designer serializer writes a value only when it departs from the constructor's
 * defaults; width and height are written only for Custom, since otherwise the table supplies them.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;

namespace solroRio.DataReports
{
  /// <summary>
  /// Page setup of a report: paper, orientation, margins in inches and printer choices. A new
  /// page setup is A4 portrait with 1-inch margins. Paper sizes are in hundredths of an inch and
  /// always given for portrait.
  /// </summary>
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class PageSettings
  {
    /// <summary>
    /// Static and filled lazily by the PaperInfos getter, so every PageSettings reads the same
    /// table; read it through the property, because the field stays null until the first read.
    /// </summary>
    private static PaperInfos paperInfos_;
    private Margins margins_;
    private PaperKind paperKind_;
    /// <summary>
    /// The stored size in hundredths of an inch, which PaperWidth and PaperHeight return only for
    /// Custom or for a kind the table lacks.
    /// </summary>
    private float paperWidth_;
    private float paperHeight_;
    private PageOrientation orientation_;
    private PrinterCollate collate_;
    private PrinterDuplex duplex_;
    private bool defaultPaperSize_;
    private bool defaultPaperSource_;
    private PaperSourceKind paperSource_;

    public PageSettings()
    {
      margins_ = new Margins();
      paperKind_ = PaperKind.A4;
      // SizeInInch times 100 gives hundredths of an inch, so a width of 8.5 inches would be stored
      // as 850; this keeps the stored size matching the starting kind.
      SizeF a4 = PaperInfos[PaperKind.A4].SizeInInch;
      paperWidth_ = a4.Width * 100f;
      paperHeight_ = a4.Height * 100f;
      orientation_ = PageOrientation.Portrait;
      collate_ = PrinterCollate.Default;
      duplex_ = PrinterDuplex.Default;
      defaultPaperSize_ = true;
      defaultPaperSource_ = true;
      paperSource_ = PaperSourceKind.AutomaticFeed;
    }

    /// <summary>
    /// Sizes of the known paper kinds.
    /// </summary>
    public static PaperInfos PaperInfos
    {
      get
      {
        // The first read builds the table, and later reads reuse it.
        if (paperInfos_ == null)
          paperInfos_ = CreatePaperInfos();
        return paperInfos_;
      }
    }

    #region properties
    public Margins Margins
    {
      get { return margins_; }
      // A null assignment becomes a fresh Margins, so margins_ is never null and
      // ShouldSerializeMargins and b() read its sides without a check.
      set { margins_ = (value != null) ? value : new Margins(); }
    }

    public bool ShouldSerializeMargins()
    {
      // True if any side differs from 1; for example, Left 0.5 with the other sides at 1 makes the
      // margins serialize.
      return margins_.Left != 1f || margins_.Top != 1f || margins_.Right != 1f || margins_.Bottom != 1f;
    }

    /// <summary>
    /// Switching to Custom starts the custom size from the size of the kind it leaves.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    public PaperKind PaperKind
    {
      get { return paperKind_; }
      set
      {
        // The size is read while paperKind_ still holds the old kind, so the getters resolve it
        // from the table; A4 to Custom copies A4's size into the stored fields. Swapping the two
        // steps would leave Custom with whatever stored size was there before. Custom to Custom
        // copies nothing.
        if (value == PaperKind.Custom && paperKind_ != PaperKind.Custom)
        {
          paperWidth_ = this.PaperWidth;
          paperHeight_ = this.PaperHeight;
        }
        paperKind_ = value;
      }
    }

    public bool ShouldSerializePaperKind()
    {
      // A4 is the constructor's kind, so only other kinds are written.
      return paperKind_ != PaperKind.A4;
    }

    /// <summary>
    /// The size of a known kind comes from PaperInfos; the stored size is used for Custom and for
    /// kinds without an entry there. Setting it stores the custom size.
    /// </summary>
    [TypeConverter(typeof(PercentageConverter))]
    public float PaperWidth
    {
      get
      {
        // Custom skips the lookup; for any other kind, a null entry falls through to the stored
        // width.
        PaperInfo info = (paperKind_ != PaperKind.Custom) ? PaperInfos[paperKind_] : null;
        return (info != null) ? info.SizeInInch.Width * 100f : paperWidth_;
      }
      // While a listed kind is chosen, the stored value is not returned, and a later switch to
      // Custom overwrites it with that kind's size; so a loader must set PaperKind to Custom
      // before PaperWidth and PaperHeight.
      set { paperWidth_ = value; }
    }

    public bool ShouldSerializePaperWidth()
    {
      // Only Custom writes the size; a listed kind gets it back from the table on load.
      return paperKind_ == PaperKind.Custom;
    }

    [TypeConverter(typeof(PercentageConverter))]
    public float PaperHeight
    {
      get
      {
        PaperInfo info = (paperKind_ != PaperKind.Custom) ? PaperInfos[paperKind_] : null;
        return (info != null) ? info.SizeInInch.Height * 100f : paperHeight_;
      }
      // The same rule applies as in the PaperWidth setter.
      set { paperHeight_ = value; }
    }

    public bool ShouldSerializePaperHeight()
    {
      return paperKind_ == PaperKind.Custom;
    }

    [DefaultValue(typeof(PageOrientation), "Portrait")]
    public PageOrientation Orientation
    {
      get { return orientation_; }
      set { orientation_ = value; }
    }

    [DefaultValue(typeof(PrinterCollate), "Default")]
    public PrinterCollate Collate
    {
      get { return collate_; }
      set { collate_ = value; }
    }

    [DefaultValue(typeof(PrinterDuplex), "Default")]
    public PrinterDuplex Duplex
    {
      get { return duplex_; }
      set { duplex_ = value; }
    }

    /// <summary>
    /// True while the printer keeps its own paper size.
    /// </summary>
    [DefaultValue(true)]
    public bool DefaultPaperSize
    {
      get { return defaultPaperSize_; }
      set { defaultPaperSize_ = value; }
    }

    /// <summary>
    /// True while the printer keeps its own paper tray; PaperSource applies only when false.
    /// </summary>
    [DefaultValue(true)]
    public bool DefaultPaperSource
    {
      get { return defaultPaperSource_; }
      set { defaultPaperSource_ = value; }
    }

    public PaperSourceKind PaperSource
    {
      get { return paperSource_; }
      set { paperSource_ = value; }
    }

    public bool ShouldSerializePaperSource()
    {
      // Written only when the tray choice is in effect, that is, when DefaultPaperSource is false.
      return !defaultPaperSource_;
    }
    #endregion

    /// <summary>
    /// Printable width of the report in inches: the paper width in the current orientation less
    /// the left and right margins.
    /// </summary>
    internal float b()
    {
      // Landscape swaps the sides and takes PaperHeight as the page width.
      float width = (orientation_ == PageOrientation.Landscape) ? this.PaperHeight : this.PaperWidth;
      // Dividing by 100 turns hundredths into inches before the inch margins come off. A portrait
      // width of 850 with 1-inch margins gives 8.5 - 1 - 1 = 6.5, and landscape with a height of
      // 1100 gives 9. The result is not clamped, so margins wider than the paper give a negative
      // width.
      return width / 100f - margins_.Left - margins_.Right;
    }

    /// <summary>
    /// Metric sizes in millimetres, the others in thousandths of an inch (PaperInfo's units).
    /// </summary>
    private static PaperInfos CreatePaperInfos()
    {
      // Each kind gets one entry; the metric flag tells PaperInfo whether the two numbers are
      // millimetres or thousandths of an inch, so A4 is 210 by 297 and Letter 8500 by 11000.
      PaperInfos infos = new PaperInfos();
      AddPaper(infos, PaperKind.Letter, "Letter", 8500, 11000, false);
      AddPaper(infos, PaperKind.LetterSmall, "Letter Small", 8500, 11000, false);
      AddPaper(infos, PaperKind.Tabloid, "Tabloid", 11000, 17000, false);
      // Ledger lists its longer side as width, as do the Rotated kinds and a few others, so b() in
      // landscape takes their shorter side.
      AddPaper(infos, PaperKind.Ledger, "Ledger", 17000, 11000, false);
      AddPaper(infos, PaperKind.Legal, "Legal", 8500, 14000, false);
      AddPaper(infos, PaperKind.Statement, "Statement", 5500, 8500, false);
      AddPaper(infos, PaperKind.Executive, "Executive", 7250, 10500, false);
      AddPaper(infos, PaperKind.A3, "A3", 297, 420, true);
      AddPaper(infos, PaperKind.A4, "A4", 210, 297, true);
      AddPaper(infos, PaperKind.A4Small, "A4 Small", 210, 297, true);
      AddPaper(infos, PaperKind.A5, "A5", 148, 210, true);
      AddPaper(infos, PaperKind.B4, "B4", 250, 353, true);
      AddPaper(infos, PaperKind.B5, "B5", 176, 250, true);
      AddPaper(infos, PaperKind.Folio, "Folio", 8500, 13000, false);
      AddPaper(infos, PaperKind.Quarto, "Quarto", 215, 275, true);
      AddPaper(infos, PaperKind.Standard10x14, "10x14", 10000, 14000, false);
      AddPaper(infos, PaperKind.Standard11x17, "11x17", 11000, 17000, false);
      AddPaper(infos, PaperKind.Note, "Note", 8500, 11000, false);
      AddPaper(infos, PaperKind.Number9Envelope, "Envelope #9", 3875, 8875, false);
      AddPaper(infos, PaperKind.Number10Envelope, "Envelope #10", 4125, 9500, false);
      AddPaper(infos, PaperKind.Number11Envelope, "Envelope #11", 4500, 10375, false);
      AddPaper(infos, PaperKind.Number12Envelope, "Envelope #12", 4750, 11000, false);
      AddPaper(infos, PaperKind.Number14Envelope, "Envelope #14", 5000, 11500, false);
      AddPaper(infos, PaperKind.CSheet, "C Sheet", 17000, 22000, false);
      AddPaper(infos, PaperKind.DSheet, "D Sheet", 22000, 34000, false);
      AddPaper(infos, PaperKind.ESheet, "E Sheet", 34000, 44000, false);
      AddPaper(infos, PaperKind.DLEnvelope, "Envelope DL", 110, 220, true);
      AddPaper(infos, PaperKind.C5Envelope, "Envelope C5", 162, 229, true);
      AddPaper(infos, PaperKind.C3Envelope, "Envelope C3", 324, 458, true);
      AddPaper(infos, PaperKind.C4Envelope, "Envelope C4", 229, 324, true);
      AddPaper(infos, PaperKind.C6Envelope, "Envelope C6", 114, 162, true);
      AddPaper(infos, PaperKind.C65Envelope, "Envelope C65", 114, 229, true);
      AddPaper(infos, PaperKind.B4Envelope, "Envelope B4", 250, 353, true);
      AddPaper(infos, PaperKind.B5Envelope, "Envelope B5", 176, 250, true);
      AddPaper(infos, PaperKind.B6Envelope, "Envelope B6", 176, 125, true);
      AddPaper(infos, PaperKind.ItalyEnvelope, "Envelope Italy", 110, 230, true);
      AddPaper(infos, PaperKind.MonarchEnvelope, "Envelope Monarch", 3875, 7500, false);
      AddPaper(infos, PaperKind.PersonalEnvelope, "Envelope 6 3/4", 3625, 6500, false);
      AddPaper(infos, PaperKind.USStandardFanfold, "US Std Fanfold", 14875, 11000, false);
      AddPaper(infos, PaperKind.GermanStandardFanfold, "German Std Fanfold", 8500, 12000, false);
      AddPaper(infos, PaperKind.GermanLegalFanfold, "German Legal Fanfold", 8500, 13000, false);
      AddPaper(infos, PaperKind.JapanesePostcard, "Japanese Postcard", 100, 148, true);
      AddPaper(infos, PaperKind.Standard9x11, "9x11", 9000, 11000, false);
      AddPaper(infos, PaperKind.Standard10x11, "10x11", 10000, 11000, false);
      AddPaper(infos, PaperKind.Standard15x11, "15x11", 15000, 11000, false);
      AddPaper(infos, PaperKind.Standard12x11, "12x11", 12000, 11000, false);
      AddPaper(infos, PaperKind.A2, "A2", 420, 594, true);
      AddPaper(infos, PaperKind.A6, "A6", 105, 148, true);
      AddPaper(infos, PaperKind.LetterRotated, "Letter Rotated", 11000, 8500, false);
      AddPaper(infos, PaperKind.A3Rotated, "A3 Rotated", 420, 297, true);
      AddPaper(infos, PaperKind.A4Rotated, "A4 Rotated", 297, 210, true);
      AddPaper(infos, PaperKind.A5Rotated, "A5 Rotated", 210, 148, true);
      AddPaper(infos, PaperKind.A6Rotated, "A6 Rotated", 148, 105, true);
      return infos;
    }

    private static void AddPaper(PaperInfos infos, PaperKind kind, string name, int width, int height, bool metric)
    {
      // Each entry carries its own kind and metric flag, and its display name is set right after
      // construction; the table is filled only through this method.
      PaperInfo info = new PaperInfo(kind, new Size(width, height), metric);
      info.Name = name;
      infos.Add(info);
    }
  }
}

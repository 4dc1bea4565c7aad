/*
 * Growable lists and a line builder for text layout. ElementList, SegmentList and ItemList each
 * keep a backing array plus a count and enlarge the array when it is full. LineBuilder collects
 * Tokens for one line through Append, tracking used width, space count and the largest ascent,
 * descent and gap. Layout then trims edge spaces, shifts XPosition for the alignment and turns the
 * tokens into Span and Gap items. LineItem is the base those items share, and RequestContext
 * bundles an HTTP response with text and parameters.
 */
using System;

namespace solroRio.PDFWriter
{
	internal class ElementList
	{
		private Word[] items;
		private int count;

			internal ElementList()
		{
			items = new Word[10];
		}
		/// <summary>
		/// Uses the given array itself without copying, with Count set to its length, so the caller
		/// and the list share storage.
		/// </summary>
		internal ElementList(Word[] lines)
		{
			items = lines;
			count = lines.Length;
		}

		internal Word this[int index]
		{
			get
			{
				return(items[index]);
			}
		}
		internal int Count
		{
			get
			{
				return(count);
			}
		}

		internal void Add(Word textline)
		{
			Increase();			
			items[count] = textline;
			count++;
		}

		/// <summary>
		/// Grows only when full: a capacity of 10 becomes 20 just before the eleventh Add, and the
		/// first count entries are copied over.
		/// </summary>
		private void Increase()
		{
			if(count < items.Length)
			{
				return;
			}
			
			Word[] newarray = new Word[2 * items.Length];
			System.Array.Copy(items, newarray, count);
			items = newarray;
		}
	}

	
	internal class SegmentList
	{
		private Glyph[] items;
		private int count;

		internal SegmentList()
		{
			items = new Glyph[10];
		}

		internal Glyph this[int index]
		{
			get
			{
				return(items[index]);
			}
		}
		internal int Count
		{
			get
			{
				return(count);
			}
		}

		internal void Add(Glyph color)
		{
			// Null is ignored rather than stored, so Count reflects only the non-null entries that
			// were added.
			if(color != null)
			{				
				Increase();			
				items[count] = color;
				count++;                
			}		
		}
		/// <summary>
		/// Nulls the used slots so the list drops its references, while keeping the capacity for
		/// reuse.
		/// </summary>
		internal void Clear()
		{
			for(int i = 0; i < count; i++)
			{
				items[i] = null;
			}
			count = 0;
		}

		/// <summary>
		/// Replaces the storage with an exact-size copy of the other list's live entries; the
		/// entries themselves are shared, not cloned.
		/// </summary>
		internal void CopyFrom(SegmentList colors)
		{
			items = new Glyph[colors.Count];
			count = colors.Count;
			System.Array.Copy(colors.items, items, count);
		}

		private void Increase()
		{
			if(count < items.Length)
			{
				return;
			}
			
			// The +1 lets growth start from a zero-length array, such as one left by CopyFrom of
			// an empty list: 0 becomes 1 and 10 becomes 21.
			Glyph[] newarray = new Glyph[2 * items.Length + 1];
			System.Array.Copy(items, newarray, count);
			items = newarray;
		}
	}

	internal class ItemList
	{
		private LineItem[] items;
		private int count;

		internal ItemList()
		{
            count = 0;
			items = new LineItem[10];
		}
        /// <summary>
        /// Copies the other list's entries into an array sized to its count, so both lists refer to
        /// the same LineItem objects.
        /// </summary>
        internal ItemList(ItemList array)
        {
            count = array.count;
            items = new LineItem[count];

            for (int i = 0; i < count; i++)
            {
                items[i] = array[i];
            }
        }

        internal LineItem this[int index]
		{
			get
			{
				return(items[index]);
			}
		}
		internal int Count
		{
			get
			{
				return(count);
			}
		}

		internal void Add(LineItem word)
		{				
			Increase();			
			items[count] = word;
			count++;
		}

		internal void Clear()
		{
			for(int i = 0; i < count; i++)
			{
				items[i] = null;
			}	
			count = 0;
		}

		/// <summary>
		/// Shifts later entries left by one: with a count of 5, removing index 1 moves entries 2 to
		/// 4 into 1 to 3 and clears the old last slot.
		/// </summary>
		internal void RemoveAt(int index)
		{
            if (index < 0 || index >= count)
            {
                throw new ArgumentOutOfRangeException("index", "ArgumentOutOfRange"); 
			}
			
			count--;
			if(index < count)
			{
				System.Array.Copy(items, index + 1, items, index, count - index);
			}
			items[count] = null;
		}

		private void Increase()
		{
			if(count < items.Length)
			{
				return;
			}
			
			LineItem[] newarray = new LineItem[2 * items.Length + 1];
			System.Array.Copy(items, newarray, count);
			items = newarray;
		}
	}
	/// <summary>
	/// Holds one line's state between Reset and Layout. Append only ever raises the metric fields,
	/// so they start from zero after Reset, or from the font values if SetDefault is called after
	/// Reset.
	/// </summary>
	internal class LineBuilder
	{
		private float xPosition;
		private TextAlignment alignment;
		private float maxWidth;
		private float leading;
		private float ascent;
        private float descent;
        private float lineGap;
        private ItemList items;
		private TokenList tokens;
		private float availableWidth;
        private float usedWidth;
        private int spaceCount;
        private bool hasBreak;
        private bool isFinal;

		internal float XPosition
		{
			get
			{
				return(xPosition);
			}
            set
            {
                xPosition = value;
            }
		}
        internal LineItem this[int index]
        {
            get
            {
                return (items[index]);
            }
        }
		internal TextAlignment Alignment
		{
			get
			{
				return(alignment);
			}
		}
		internal float MaxWidth
		{
			get
			{
				return(maxWidth);
			}
		}

        internal bool IsFinal
        {
            get
            {
                return (isFinal);
            }
        }
		internal float Leading
		{
			get
			{
				return(leading);
			}
		}
		internal float Ascent
		{
			get
			{
				return(ascent);
			}
		}
		internal float Descent
		{
			get
			{
				return(descent);
			}
		}
		internal float AscentValue
		{
			get
			{
				return(ascent);
			}
		}
		internal float LineHeight
		{
			get
			{
				// For example, an ascent of 8, a descent of 2 and a gap of 1 give a line height of
				// 11.
				return(ascent + descent + lineGap);
			}
		}

		internal int SegmentCount
		{
			get
			{
				// Reports the token list's ewe, which Layout also uses as its loop bound over the
				// tokens.
				return(tokens.ewe);
			}
		}

		internal ItemList Elements
		{
			get
			{
				return(items);
			}
		}

		internal float AvailableWidth
		{
			get
			{
				return(availableWidth);
			}
		}
		internal float UsedWidth
		{
			get
			{
				return(usedWidth);
			}
		}
		internal float SpaceCount
		{
			get
			{
				return(spaceCount);
			}
		}

		internal bool HasBreak
		{
			get
			{
				return(hasBreak);
			}
		}

		internal LineBuilder()
		{
			items = new ItemList();
			tokens = new TokenList();
        }

		/// <summary>
		/// Starts a new line: it clears the collected tokens and items and zeroes the width, space
		/// count and metrics. top becomes AvailableWidth, which Layout compares with UsedWidth for
		/// alignment, and height becomes Leading.
		/// </summary>
		internal void Reset(float left, float top, TextAlignment alignment,
			float width, float height, bool lastParagraph)
		{
			this.alignment = alignment;
			ascent = 0;
			maxWidth = width;
			descent = 0;
			xPosition = left;
			lineGap = 0;
			availableWidth = top;
			spaceCount = 0;
			leading = height;
			isFinal = lastParagraph;

			tokens.der();
			items.Clear();
			usedWidth = 0;
			hasBreak = false;
		}

		/// <summary>
		/// Runs after all tokens have been appended. Each alignment trims leading or trailing space
		/// tokens according to lastline, lastParagraph and IsFinal, then converts the tokens into
		/// items. Justified lines other than the last return early with one item per token.
		/// </summary>
		internal static void Layout(LineBuilder info, bool lastline, bool lastParagraph)
		{
			Span word;
			TokenList line = info.tokens;
			ElementList words;
			Token temp;
			int i;

			if(info.Alignment == TextAlignment.Default)
			{
				if(lastParagraph == false)
				{
					if(info.IsFinal == false)
					{
						RemoveLeadingSpace(info);				
					}
				}
				else
				{
					RemoveTrailingSpace(info);
				}
			}
			else if(info.Alignment == TextAlignment.Justify)
			{
				if(lastline)
				{
					if(lastParagraph == false)
					{
						if(info.IsFinal == false)
						{
							RemoveLeadingSpace(info);	
						}
					}
					else
					{
						RemoveTrailingSpace(info);
						// On the last line of the last paragraph, justified text is pushed right
						// by the leftover width, as with right alignment.
						info.XPosition += info.AvailableWidth - info.UsedWidth;
					}
				}
				else
				{
					if(info.IsFinal == false)
					{
						RemoveLeadingSpace(info);
					}
					RemoveTrailingSpace(info);
					// The leftover width is split evenly over the spaces: 100 available, 70 used
					// and 3 spaces give 10 extra per space.
					float temp1 = (info.AvailableWidth - info.UsedWidth)/info.SpaceCount;
					for(i = 0; i < line.ewe; i++)
					{
						temp = line[i];
						if(temp.exp == true)
						{
							// Each space token records its share in exg, and UsedWidth grows by
							// the same amount.
							temp.exg = temp1;
							info.usedWidth += temp1;
							// Spaces become Gap items and other tokens become Span items, so a
							// justified line never merges neighbouring tokens.
							info.items.Add(new Gap(temp.exh, temp.exf));
						}
						else
						{
							words = temp.exj;
							word = new Span(words[0].eya, temp.exh);
							word.Adjustment = temp.exf;
							// Length runs inclusively from the first to the last eya in the
							// token's exj list, so 4 to 7 gives 4.
							word.Length = words[words.Count - 1].eya -
								words[0].eya + 1;
							info.items.Add(word);
						}						
					}
					return;
				}
			}
			else if(info.Alignment == TextAlignment.Right)
			{
				if(lastParagraph == false)
				{
					RemoveTrailingSpace(info);
				}
				else if(info.IsFinal == false)
				{
					RemoveLeadingSpace(info);
				}
				// Right alignment moves the line start by the unused width: with 100 available and
				// 60 used, it moves by 40.
				info.xPosition += info.AvailableWidth - info.UsedWidth;
			}
			else if(info.Alignment == TextAlignment.Center)
			{
				if(info.IsFinal == false)
				{
					RemoveLeadingSpace(info);
				}
				RemoveTrailingSpace(info);
				// Centering moves the line start by half the unused width, which is 20 for 100
				// available and 60 used.
				info.xPosition += (info.AvailableWidth - info.UsedWidth)/2;
			}		
			ItemList array = info.items;
			// A token with the same owner as the previous item is merged into that item, adding to
			// its Adjustment and Length, so a run of tokens from one Glyph yields one item.
			for(i = 0; i < line.ewe; i++)
			{
				temp = line[i];
				if(array.Count > 0)
				{
					LineItem previous = array[array.Count - 1];
					if(previous.Owner == temp.exh)
					{
						words = temp.exj;
						previous.Adjustment += temp.exf;
						previous.Length += words[words.Count - 1].eya -
							words[0].eya + 1;
					}
					else
					{
						words = temp.exj;
						word = new Span(words[0].eya, temp.exh);
						word.Adjustment = temp.exf;
						word.Length = words[words.Count - 1].eya -
							word.Index + 1;
						info.items.Add(word);
					}
				}
				else
				{
					words = temp.exj;
					word = new Span(words[0].eya, temp.exh);
					word.Adjustment = temp.exf;
					word.Length = words[words.Count - 1].eya -
						word.Index + 1;
					info.items.Add(word);
				}			
			}			
		}

		/// <summary>
		/// Drops a space token at the start of the line and undoes its Append bookkeeping, so
		/// UsedWidth and SpaceCount still match the remaining tokens.
		/// </summary>
		private static void RemoveLeadingSpace(LineBuilder info)
		{
			if(info.tokens.ewe > 0 && info.tokens[0].exp == true)
			{
				info.spaceCount--;
				info.usedWidth -= info.tokens[0].exf;
				info.tokens.des(0);
			}
		}

		/// <summary>
		/// Does the same for a space token at the end of the line; at most one space is removed per
		/// call.
		/// </summary>
		private static void RemoveTrailingSpace(LineBuilder info)
		{
			int temp = info.tokens.ewe;
			if(temp > 0 && info.tokens[temp - 1].exp == true)
			{
				int index = temp - 1;
				info.spaceCount--;
				info.usedWidth -= info.tokens[index].exf;
				info.tokens.des(index);
			}
		}

        internal void Append(Token temp)
        {
            // Null tokens and tokens with exo set are skipped entirely. An accepted token adds its
            // exf to the used width, raises ascent, descent and lineGap to the largest values
            // seen, and sets HasBreak once any token has exq.
            if (temp != null && !temp.exo)
            {
                if (temp.exp)
                {
                    spaceCount += 1;
                }
                usedWidth += temp.exf;
                if (ascent < temp.exk)
                {
                    ascent = temp.exk;
                }
                if (descent < temp.exl)
                {
                    descent = temp.exl;
                }
                if (lineGap < temp.exm)
                {
                    lineGap = temp.exm;
                }
                if (!hasBreak && temp.exq)
                {
                    hasBreak = true;
                }
                tokens.deq(temp);
            }
        }

		/// <summary>
		/// Seeds the metrics from the style's font at its size; descent is stored as a non-negative
		/// magnitude so that LineHeight adds it.
		/// </summary>
		internal void SetDefault(solroRio.PDFWriter.Graphics.StyleBase style)
		{
            PDFFont pf = style.Font;
            float size = style.FontSize;

            ascent = pf.GetAscent(size);
            descent = System.Math.Abs(pf.GetDescent(size));
            lineGap = pf.GetLineGap(size);
        }
	}

	/// <summary>
	/// Base for the items of a line, owned by the Glyph passed at construction. By default Index is
	/// -1, Length and Adjustment are 0, and writes are ignored unless a subclass overrides them.
	/// </summary>
	internal abstract class LineItem
	{
        private Glyph owner;
        internal LineItem(Glyph owner) 
        {
            this.owner = owner;
        }

        internal Glyph Owner
        {
            get { return this.owner;}
        }
        internal virtual int Index
		{
			get
			{
				return(-1);
			}
		}
        internal virtual int Length
        {

            get
            {
                return (0);
            }
            set
            {
         }
        }
        internal virtual float Adjustment
        {
            get
            {
                return (0);
            }
            set
            {
            }
        }
        internal virtual float Offset
        {
            set
            {
              }
        }
        internal virtual bool IsBreak
        {
            get
            {
                return(false);
            }
        }
    }

    /// <summary>
    /// Plain holder whose fields are set by callers; the constructor leaves all of them at their
    /// default values.
    /// </summary>
    internal class RequestContext
    {
        internal System.Web.HttpResponse Response;
        internal string Text;
        internal bool IsEnabled;
        internal System.Collections.Specialized.NameValueCollection Parameters;

        internal RequestContext()
        {
        }
    }
}

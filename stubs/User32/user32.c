/* Stand-in for Windows' user32.dll under Mono, for the one call the report engine makes through it:
   SendMessage(handle, EM_FORMATRANGE, render, FORMATRANGE *) to a RichTextBox, which on Windows lays out and
   draws rich text (ReportDrawing.FormatRangeHeight, RenderFormatRange, ClearFormatRange). Mono has no user32: its
   fallback answers every SendMessage with 0 ("no character fits"), and ReportDrawing's measuring loops then never end.
   This stand-in lays out and draws nothing. It reports the whole asked-for character range as fitting and leaves the
   rectangle as given, so a rich-text control keeps its designed height and shows only its back colour and border.
   User32.targets builds it with cc as libuser32.so next to solroRio.DataReports.dll, where Mono's own search for
   "user32.dll" finds it before its fallback, so no dllmap is needed. */

#define EM_FORMATRANGE 0x0439
#define TEXT_END 0x7fffffff

typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int cpMin, cpMax; } CHARRANGE;
typedef struct { void *hdc, *hdcTarget; RECT rc, rcPage; CHARRANGE chrg; } FORMATRANGE;

int SendMessage(void *hWnd, int msg, int wParam, void *lParam)
{
	const FORMATRANGE *range = lParam;
	if (msg != EM_FORMATRANGE || range == 0)
		return 0;
	/* The reply is the index after the last character that fits. cpMax -1 asks for the rest of the text, whose
	   length only the control knows: TEXT_END stands for that end, at or past every text length. */
	return range->chrg.cpMax == -1 ? TEXT_END : range->chrg.cpMax;
}

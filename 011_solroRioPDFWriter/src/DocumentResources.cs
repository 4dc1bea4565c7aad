/*
 * Keeps one document's shared resources so that repeated requests reuse one stored PDF object
 * instead of writing duplicates. Most Add, Get and Find methods first search their typed
 * collection, by reference or by the type's own comparison for fonts, ExtGStates and images. Only
 * on a miss do they register the item with the document, give it the collection's current count as
 * its index and append it. Almost every registered item also goes into the objects list, which
 * DisposeObjects walks; in single-pass mode, images and XObjects are written at once instead. A
 * PDF/A validator on the document can make some methods return null or drop the item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Form;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	internal class DocumentResources
	{
		private PdfFontCollection fonts;
		
		private ExtGStateCollection extGStates;
		
		private PdfImageCollection images;
		
		private PdfAnnotCollection annots;
		
		private PdfFields fields;
		
		private PDFLayers layers;
		
		private GraphicsElementCollection spotColors;
		
		private GraphicsItemCollection patternColors;
		
		private ShadingCollection shadings;
		
		private ShadingPatternCollection shadingPatterns;
		
		private TilingPatternCollection tilingPatterns;
		
		/// <summary>
		/// Objects added through AddObject; its count supplies the index in each generated "X"
		/// name.
		/// </summary>
		private à593 xObjects;
		
		/// <summary>
		/// Every registered resource of most kinds, kept unique by reference because à593.Add skips
		/// objects it already holds; DisposeObjects walks this list.
		/// </summary>
		private à593 objects;
		
		private DocumentBase document;
		
		private PDFFont defaultFont;
		
		private PDFFont defaultBarcodeFont;
		
		private PDFFont defaultCheckFont;
		
		internal Dictionary<int, int> objectNumbers;


		/// <summary>
		/// Copies the form's field list the first time a form exists; it stays null while the
		/// document has no form, and callers must test for that.
		/// </summary>
		private PdfFields GetFields()
		{
			if (this.fields == null && this.document.form != null)
			{
				this.fields = this.document.form.Fields;
			}
			return this.fields;
		}

		internal à593 GetObjects()
		{
			return this.objects;
		}

		/// <summary>
		/// The returned font can be a different instance from the one requested: a default font, or
		/// a stored font that PDFFont.IsEqual matches. Callers must use the return value.
		/// </summary>
		internal PDFFont GetFont(PDFFont requested)
		{
			PDFFont font = requested;
			if (font == null)
			{
				return this.GetDefaultFont();
			}
			// Values 1, 2 and 3 of DefaultFontKind select the default text, barcode and check fonts. Other
			// positive values fall through to the normal lookup.
			if (font.DefaultFontKind > 0)
			{
				if (font.DefaultFontKind == 1)
				{
					return this.GetDefaultFont();
				}
				if (font.DefaultFontKind == 2)
				{
					return this.GetDefaultBarcodeFont();
				}
				if (font.DefaultFontKind == 3)
				{
					return this.GetDefaultCheckFont();
				}
			}
			if (this.document.PdfAValidator != null)
			{
				this.document.PdfAValidator.IsValidPdfFont(font);
			}
			for (int index = 0; index < this.fonts.Count; index++)
			{
				if (PDFFont.IsEqual(this.fonts[index], font))
				{
					return this.fonts[index];
				}
			}
			// No stored font matched, so the requested instance itself becomes the stored one.
			this.RegisterFont(ref font);
			return font;
		}

		/// <summary>
		/// The resource index is the count before the add, so the first font gets 0 and the second
		/// 1. The font also joins objects.
		/// </summary>
		private void RegisterFont(ref PDFFont font)
		{
			font.Register(this.document);
			font.SetResourceIndex(this.fonts.Count);
			this.fonts.Add(font);
			this.objects.Add(font);
		}

		/// <summary>
		/// Matches on name, ignoring case, and on exact style only; embed is not compared. An
		/// existing "Arial" Bold is therefore returned even when embedding is requested and it was
		/// created without it. New fonts are built from an 8-point System.Drawing Font.
		/// </summary>
		public PDFFont FindOrCreateFont(string fontName, FontStyle style, bool embed)
		{
			for (int index = 0; index < this.fonts.Count; index++)
			{
				PDFFont font = this.fonts[index];
				if (fontName.Equals(font.FontName, StringComparison.InvariantCultureIgnoreCase) && font.Style == style)
				{
					return font;
				}
			}
			PDFFont newFont = new PDFFont(new Font(fontName, 8f, style), embed);
			this.RegisterFont(ref newFont);
			return newFont;
		}

		/// <summary>
		/// The cached default font is registered again when it has no object number (ObjectNumber == 0) or
		/// belongs to another document. A standard default (kind 1, 2, 3) is this document's own instance of
		/// DocumentBase's: the shared one took the number and name of whichever document registered it
		/// last, so two documents written at once referred to a font object the other one wrote.
		/// </summary>
		private PDFFont GetDefaultFont()
		{
			if (this.defaultFont == null)
			{
				this.defaultFont = DocumentBase.GetDefaultFontFor(this.document.ComformanceLevel);
				if (this.defaultFont.DefaultFontKind == 1)
					this.defaultFont = new PDFFont(StandardFonts.Helvetica, FontStyle.Regular) { DefaultFontKind = 1 };
			}
			if (this.defaultFont.ObjectNumber == 0 || this.defaultFont.document != this.document)
			{
				this.RegisterFont(ref this.defaultFont);
			}
			return this.defaultFont;
		}

		/// <summary>
		/// Same caching and re-registration as GetDefaultFont, with kind 2 replaced by this
		/// document's own Courier instance.
		/// </summary>
		private PDFFont GetDefaultBarcodeFont()
		{
			if (this.defaultBarcodeFont == null)
			{
				this.defaultBarcodeFont = DocumentBase.GetDefaultBarcodeFontFor(this.document.ComformanceLevel);
				if (this.defaultBarcodeFont.DefaultFontKind == 2)
					this.defaultBarcodeFont = new PDFFont(StandardFonts.Courier, FontStyle.Regular) { DefaultFontKind = 2 };
			}
			if (this.defaultBarcodeFont.ObjectNumber == 0 || this.defaultBarcodeFont.document != this.document)
			{
				this.RegisterFont(ref this.defaultBarcodeFont);
			}
			return this.defaultBarcodeFont;
		}

		/// <summary>
		/// Same pattern again, with kind 3 replaced by this document's own ZapfDingbats instance.
		/// </summary>
		private PDFFont GetDefaultCheckFont()
		{
			if (this.defaultCheckFont == null)
			{
				this.defaultCheckFont = DocumentBase.GetDefaultCheckFontFor(this.document.ComformanceLevel);
				if (this.defaultCheckFont.DefaultFontKind == 3)
					this.defaultCheckFont = new PDFFont(StandardFonts.ZapfDingbats, FontStyle.Regular) { DefaultFontKind = 3 };
			}
			if (this.defaultCheckFont.ObjectNumber == 0 || this.defaultCheckFont.document != this.document)
			{
				this.RegisterFont(ref this.defaultCheckFont);
			}
			return this.defaultCheckFont;
		}

		/// <summary>
		/// The new state goes through AddExtGState, so an equal stored state is returned in its
		/// place. The result is null when the validator rejects it.
		/// </summary>
		internal ExtGState CreateExtGState(float strokeOpacity, float fillOpacity)
		{
			ExtGState gState = new ExtGState(strokeOpacity, fillOpacity, this.document);
			return this.AddExtGState(gState);
		}

		internal ExtGState AddExtGState(ExtGState state)
		{
			// The validator check runs before the null test and before any lookup, so a rejected
			// state is never stored.
			if (this.document.PdfAValidator != null && !this.document.PdfAValidator.IsValidExtGState(state))
			{
				return null;
			}
			if (state != null)
			{
				for (int index = 0; index < this.extGStates.Count; index++)
				{
					if (ExtGState.e(this.extGStates[index], state))
					{
						return this.extGStates[index];
					}
				}
				state.Register(this.document);
				// The state's index is passed as text to state.e, for example "0" for the first
				// state.
				state.e(this.extGStates.Count.ToString());
				this.extGStates.Add(state);
				this.objects.Add(state);
			}
			return state;
		}

		/// <summary>
		/// Needs at least one of path, uri or stream, and returns null otherwise. Any failure while
		/// reading also yields null, because the catch swallows every exception.
		/// </summary>
		internal PDFImage LoadImage(Uri uri, string path, Stream source, ColorSpace colorSpace, bool isInline, PDFImage baseImage, int imageOptions, bool skipRegistration)
		{
			if (Helper.IsNullOrEmpty(path) && uri == null && source == null)
			{
				return null;
			}
			string text = (uri != null) ? uri.AbsoluteUri : path;
			// Cache key: a supplied stream uses its own GetHashCode; otherwise the key is the
			// lower-cased URI or path text, so "A.png" and "a.png" share one key.
			int hash = (source != null) ? source.GetHashCode() : text.ToLower().GetHashCode();
			PDFImage pDFImage = null;
			for (int index = 0; index < this.images.Count; index++)
			{
				pDFImage = this.images[index];
				if (pDFImage.e(hash, isInline, baseImage, imageOptions))
				{
					return pDFImage;
				}
			}
			pDFImage = null;
			Stream stream = null;
			// Only streams opened here are closed; a caller's stream is left open for the caller.
			bool ownsStream = false;
			PDFImage result;
			try
			{
				bool nativeImage = false;
				if (source != null)
				{
					stream = source;
				}
				else if (uri != null)
				{
					stream = Helper.OpenUriStream(uri);
					ownsStream = true;
				}
				else
				{
					// A path that does not exist leaves stream null, which returns null below; the
					// finally block skips null streams.
					if (File.Exists(text))
					{
						stream = new FileStream(text, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					}
					ownsStream = true;
				}
				if (stream == null)
				{
					result = null;
					return result;
				}
				// The stream is passed by reference, so the variable the finally block closes is
				// whatever these calls leave in it.
				if (this.document.UseNativeImageProcessor && solroRio.PDFWriter.Element.PngReader.CheckSignature(ref stream, true))
				{
					nativeImage = true;
				}
				if (nativeImage)
				{
					pDFImage = solroRio.PDFWriter.Element.PngReader.LoadPng(hash, this.images.Count, this.document, isInline, baseImage, imageOptions, ref stream, false);
				}
				// A null PNG result, or a non-PNG stream, falls back to decoding with
				// Image.FromStream.
				if (pDFImage != null)
				{
					this.RegisterImage(ref pDFImage, skipRegistration);
				}
				else if (pDFImage == null)
				{
					pDFImage = this.CreateImage(Image.FromStream(stream), hash, colorSpace, isInline, baseImage, imageOptions, skipRegistration);
				}
			}
			catch
			{
				pDFImage = null;
			}
			finally
			{
				if (ownsStream && stream != null)
				{
					stream.Close();
					stream.Dispose();
				}
			}
			result = pDFImage;
			return result;
		}

		/// <summary>
		/// A null image returns null. Otherwise the first stored image whose e(...) test passes is
		/// reused, and only a miss creates a new one.
		/// </summary>
		internal PDFImage GetOrCreateImage(Image image, int hash, ColorSpace colorSpace, bool isInline, PDFImage baseImage, int imageOptions, bool skipRegistration)
		{
			if (image != null)
			{
				PDFImage pDFImage = null;
				for (int index = 0; index < this.images.Count; index++)
				{
					pDFImage = this.images[index];
					if (pDFImage.e(image, hash, colorSpace, isInline, baseImage, imageOptions))
					{
						return pDFImage;
					}
				}
				return this.CreateImage(image, hash, colorSpace, isInline, baseImage, imageOptions, skipRegistration);
			}
			return null;
		}

		private PDFImage CreateImage(Image source, int hash, ColorSpace colorSpace, bool isInline, PDFImage baseImage, int imageOptions, bool skipRegistration)
		{
			if (source == null)
			{
				return null;
			}
			// The new image receives the current image count as its index argument.
			PDFImage image = new PDFImage(source, hash, this.images.Count, this.document, colorSpace, isInline, baseImage, imageOptions);
			this.RegisterImage(ref image, skipRegistration);
			return image;
		}

		/// <summary>
		/// No lookup here: each call makes and registers a new image.
		/// </summary>
		public PDFImage CreateRawImage(int width, int height, à14 kind, byte[] data, int bits, string csLookup, ColorSpace colorSpace)
		{
			PDFImage image = new PDFImage(width, height, kind, data, bits, csLookup, colorSpace, -1, this.images.Count, this.document);
			this.RegisterImage(ref image, false);
			return image;
		}

		/// <summary>
		/// Also skips the lookup, so each call stores a new image unless skipRegistration is set.
		/// </summary>
		internal PDFImage CreateInlineImage(bool option, int width, int height, int bitsPerComponent, int components, byte[] data, int[] parameters, bool skipRegistration)
		{
			PDFImage image = new solroRio.PDFWriter.Element.ImageXObject(-1, this.images.Count, this.document, option, width, height, bitsPerComponent, components, data, parameters);
			this.RegisterImage(ref image, skipRegistration);
			return image;
		}

		/// <summary>
		/// Reuses a stored image that is the same reference or passes e on the requested image's q,
		/// w, x and y. Otherwise the requested instance itself is registered.
		/// </summary>
		internal PDFImage FindImage(PDFImage requested)
		{
			if (requested == null)
			{
				return requested;
			}
			if (this.document.PdfAValidator != null)
			{
				this.document.PdfAValidator.IsValidImage(requested);
			}
			PDFImage image;
			for (int index = 0; index < this.images.Count; index++)
			{
				image = this.images[index];
				if (image == requested || image.e(requested.q, requested.w, requested.x, requested.y))
				{
					return image;
				}
			}
			this.RegisterImage(ref requested, false);
			return requested;
		}

		/// <summary>
		/// When skip is set, or the image is null, nothing happens: the image gets no index and
		/// later lookups cannot find it.
		/// </summary>
		private void RegisterImage(ref PDFImage image, bool skip)
		{
			if (skip || image == null)
			{
				return;
			}
			image.Register(this.document);
			image.à1207(this.images.Count);
			this.images.Add(image);
			// In single-pass mode the image is written at once and never enters objects.
			if (this.document.IsSinglePassMode)
			{
				image.Write(ref this.document.writer);
				return;
			}
			this.objects.Add(image);
		}

		/// <summary>
		/// An object already in xObjects is returned as is. Otherwise its name is "X", then the
		/// document's fileId, then the current count: with two stored XObjects the third gets "X" +
		/// fileId + "2".
		/// </summary>
		public PdfObject AddObject(PdfObject obj)
		{
			for (int index = 0; index < this.xObjects.Count; index++)
			{
				if (this.xObjects[index] == obj)
				{
					return obj;
				}
			}
			obj.Register(this.document);
			obj.ObjectName = string.Format("X{0}{1}", this.document.fileId, this.xObjects.Count);
			this.xObjects.Add(obj);
			if (this.document.IsSinglePassMode)
			{
				obj.Write(ref this.document.writer);
			}
			else
			{
				this.objects.Add(obj);
			}
			this.xObjects.Add(obj);
			return obj;
		}

		/// <summary>
		/// Returns null when the validator rejects the annotation, and returns a null annotation
		/// unchanged. A stored annotation is found by reference only.
		/// </summary>
		internal PdfAnnot AddAnnot(PdfAnnot annot)
		{
			if (annot != null)
			{
				if (this.document.PdfAValidator != null && !this.document.PdfAValidator.IsValidPdfAnnot(annot))
				{
					return null;
				}
				for (int index = 0; index < this.annots.Count; index++)
				{
					if (this.annots[index] == annot)
					{
						return this.annots[index];
					}
				}
				annot.Register(this.document);
				this.annots.Add(annot);
				this.objects.Add(annot);
			}
			return annot;
		}

		/// <summary>
		/// A valid field is always registered and put in objects. It joins the form's field list
		/// only when addToForm is set and the document has a form.
		/// </summary>
		internal void AddFormField(PdfField field, bool addToForm)
		{
			if (field != null)
			{
				if (this.document.PdfAValidator != null && !this.document.PdfAValidator.IsValidPdfField(field))
				{
					return;
				}
				field.Register(this.document);
				if (addToForm && this.GetFields() != null)
				{
					// GetFields has just filled this.fields, which is why the field can be read
					// directly here.
					this.fields.b(field);
				}
				this.objects.Add(field);
			}
		}

		/// <summary>
		/// Stores the root of the layer's tree rather than the layer itself, so layers that share a
		/// root add one entry. SetDocument runs only the first time a root is added. Layers never
		/// enter objects.
		/// </summary>
		internal void AddLayer(PDFLayerBase layer)
		{
			if (layer != null)
			{
				if (this.document.PdfAValidator != null && !this.document.PdfAValidator.AllowLayers)
				{
					return;
				}
				bool isNew = true;
				PDFLayerBase pDFLayerBase = layer.GetRoot();
				for (int index = 0; index < this.layers.Size; index++)
				{
					if (this.layers[index] == pDFLayerBase)
					{
						isNew = false;
						break;
					}
				}
				if (isNew)
				{
					pDFLayerBase.SetDocument(this.document);
					this.layers.Add(pDFLayerBase);
				}
			}
		}

		/// <summary>
		/// Matches a stored separation whose GetSpotColor is the same reference. A null argument
		/// returns null; a new separation gets the current count as its index.
		/// </summary>
		internal SeparationColorObject AddSpotColor(SpotColor spotColor)
		{
			SeparationColorObject result = null;
			if (spotColor != null)
			{
				for (int index = 0; index < this.spotColors.Count; index++)
				{
					if (this.spotColors[index].GetSpotColor() == spotColor)
					{
						return this.spotColors[index];
					}
				}
				result = new SeparationColorObject(spotColor, this.spotColors.Count);
				result.Register(this.document);
				this.spotColors.Add(result);
				this.objects.Add(result);
			}
			return result;
		}

		/// <summary>
		/// The last result is cached on patternColor.c and reused while it belongs to this
		/// document. A cached result from another document falls through to the search and is
		/// replaced.
		/// </summary>
		internal PatternColorObject AddPatternColor(PatternColor patternColor)
		{
			PatternColorObject result = null;
			if (patternColor != null)
			{
				if (patternColor.c != null && patternColor.c.document == this.document)
				{
					return patternColor.c;
				}
				for (int index = 0; index < this.patternColors.Count; index++)
				{
					if (this.patternColors[index].GetColor() == patternColor)
					{
						patternColor.c = this.patternColors[index];
						return patternColor.c;
					}
				}
				result = new PatternColorObject(patternColor.Color, this.patternColors.Count);
				result.Register(this.document);
				this.patternColors.Add(result);
				this.objects.Add(result);
				PDFColor color = patternColor.Color;
				// A spot base color also gets its separation registered, and that separation is
				// linked to the pattern.
				if (color != null && color.Kind == ColorSpaceKind.Spot)
				{
					result.separation = this.AddSpotColor((SpotColor)color);
				}
				patternColor.c = result;
			}
			return result;
		}

		internal PDFShading AddShading(PDFShading shading)
		{
			if (shading != null)
			{
				for (int index = 0; index < this.shadings.Count; index++)
				{
					if (this.shadings[index] == shading)
					{
						return this.shadings[index];
					}
				}
				shading.Register(this.document);
				shading.SetName(this.shadings.Count);
				this.shadings.Add(shading);
				this.objects.Add(shading);
			}
			return shading;
		}

		/// <summary>
		/// Keeps one pattern per shading object. The shading is registered first through
		/// AddShading, so it is also stored as its own resource.
		/// </summary>
		internal PDFShadingPattern AddShadingPattern(PDFShading shading)
		{
			PDFShadingPattern pDFShadingPattern = null;
			if (shading != null)
			{
				for (int index = 0; index < this.shadingPatterns.Count; index++)
				{
					if (this.shadingPatterns[index].shading == shading)
					{
						return this.shadingPatterns[index];
					}
				}
				shading = this.AddShading(shading);
				pDFShadingPattern = new PDFShadingPattern(shading);
				pDFShadingPattern.Register(this.document);
				pDFShadingPattern.SetName(this.shadingPatterns.Count);
				this.shadingPatterns.Add(pDFShadingPattern);
				this.objects.Add(pDFShadingPattern);
			}
			return pDFShadingPattern;
		}

		/// <summary>
		/// Found by reference; a new pattern gets the current count as its index through e.
		/// </summary>
		internal PDFTilingPattern AddTilingPattern(PDFTilingPattern pattern)
		{
			if (pattern != null)
			{
				for (int index = 0; index < this.tilingPatterns.Count; index++)
				{
					if (this.tilingPatterns[index] == pattern)
					{
						return this.tilingPatterns[index];
					}
				}
				pattern.Register(this.document);
				pattern.e(this.tilingPatterns.Count);
				this.tilingPatterns.Add(pattern);
				this.objects.Add(pattern);
			}
			return pattern;
		}

		/// <summary>
		/// No search beyond à593.Add's reference check, so Register runs on every call.
		/// </summary>
		internal PdfStructElement AddStructElement(PdfStructElement element)
		{
			if (element != null)
			{
				element.Register(this.document);
				this.objects.Add(element);
			}
			return element;
		}

		/// <summary>
		/// Empties fonts, ExtGStates, images, annotations and objects; the other collections and
		/// the cached default fonts keep their values.
		/// </summary>
		internal void ClearResources()
		{
			this.fonts.Clear();
			this.extGStates.Clear();
			this.images.Clear();
			this.annots.Clear();
			this.objects.Clear();
		}

		/// <summary>
		/// Disposes every entry in objects but leaves the list itself filled.
		/// </summary>
		public void DisposeObjects()
		{
			int count = this.objects.Count;
			for (int index = 0; index < count; index++)
			{
				PdfObject pdfObject = this.objects[index];
				if (pdfObject != null)
				{
					pdfObject.Dispose();
				}
			}
		}

		internal DocumentResources(DocumentBase document)
		{
			this.document = document;
			this.objects = new à593();
			this.fonts = new PdfFontCollection();
			this.extGStates = new ExtGStateCollection();
			this.images = new PdfImageCollection();
			this.annots = new PdfAnnotCollection();
			this.layers = new PDFLayers();
			this.spotColors = new GraphicsElementCollection();
			this.patternColors = new GraphicsItemCollection();
			this.shadings = new ShadingCollection();
			this.shadingPatterns = new ShadingPatternCollection();
			this.tilingPatterns = new TilingPatternCollection();
			this.xObjects = new à593();
			this.objectNumbers = new Dictionary<int, int>();
		}
	}
}

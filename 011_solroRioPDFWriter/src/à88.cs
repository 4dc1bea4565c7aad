/*
 * Tracks the resources that one page or page template uses, along with the graphics state while it
 * is drawn. Most add methods pass the item to the shared DocumentResources first, which
 * deduplicates and registers it document-wide and can return an already stored instance. That
 * returned instance is then added once to the matching local list, which the getters expose.
 * Graphics states are saved with à284 and restored with à278 in stack order. Tagged-structure
 * elements hang under one lazily created Part element, which holds Lbl groups for annotations,
 * form fields and form XObjects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Form;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	public class à88
	{
		/// <summary>
		/// Like the other local lists below, this holds the same instances as the shared resources,
		/// limited to the ones this page uses.
		/// </summary>
		private à593 fonts;
		
		private à593 extGStates;
		
		private à593 images;
		
		private à593 annots;
		
		private PDFLayers layers;
		
		private à593 spotColors;
		
		private à593 patternColors;
		
		private à593 shadings;
		
		private à593 shadingPatterns;
		
		private à593 tilingPatterns;
		
		private à593 xObjects;
		
		/// <summary>
		/// Either a store created for this object alone, the document's objectStore, or one passed
		/// in, depending on the constructor.
		/// </summary>
		private DocumentResources resources;
		
		private GraphicsState graphicsState;
		
		/// <summary>
		/// Holds clones pushed by à284; à278 pops them back as the current state.
		/// </summary>
		private Stack<GraphicsState> graphicsStateStack;
		
		private IPageTemplate template;
		
		private Page page;
		
		/// <summary>
		/// Elements added with register set, in order; each one's h is its position in this list.
		/// </summary>
		internal List<PdfStructElement> structElements;
		
		internal bool structured;
		
		internal PdfStructElement partElement;
		
		internal PdfStructElement annotsElement;
		
		internal PdfStructElement formFieldsElement;
		
		internal PdfStructElement formXObjectElement;

		internal bool à1216
		{
			get
			{
				// True only for an incremental document when this object is not marked structured.
				return this.à596.isIncremental && !this.structured;
			}
		}

		internal Page à826
		{
			get
			{
				return this.page;
			}
		}

		internal DocumentResources DocInfo
		{
			get
			{
				return this.resources;
			}
		}

		public à593 à603
		{
			get
			{
				return this.shadings;
			}
		}

		public à593 à604
		{
			get
			{
				return this.shadingPatterns;
			}
		}

		public à593 à605
		{
			get
			{
				return this.tilingPatterns;
			}
		}

		public à593 à601
		{
			get
			{
				return this.spotColors;
			}
		}

		public à593 à602
		{
			get
			{
				return this.patternColors;
			}
		}

		public PDFLayers à600
		{
			get
			{
				return this.layers;
			}
		}

		public à593 à599
		{
			get
			{
				return this.fonts;
			}
		}

		public à593 à597
		{
			get
			{
				return this.extGStates;
			}
		}

		public à593 à598
		{
			get
			{
				return this.images;
			}
		}

		public à593 à594
		{
			get
			{
				return this.annots;
			}
		}

		public GraphicsState à113
		{
			get
			{
				return this.graphicsState;
			}
		}

		public Stack<GraphicsState> à1354
		{
			get
			{
				return this.graphicsStateStack;
			}
		}

		public à593 à1539
		{
			get
			{
				return this.xObjects;
			}
		}

		internal float à50
		{
			get
			{
				return this.template.Width;
			}
		}

		internal float à69
		{
			get
			{
				return this.template.Height;
			}
		}

		public DocumentBase à596
		{
			get
			{
				return this.template.Document;
			}
		}

		internal bool à1381
		{
			get
			{
				return this.template.UseColors;
			}
		}

		public void à278()
		{
			// Throws InvalidOperationException when no state has been saved, so every call must
			// pair with an earlier à284.
			this.graphicsState = this.graphicsStateStack.Pop();
		}

		public void à284()
		{
			// Pushes a clone, so changes made to the current state afterwards are undone by à278.
			this.graphicsStateStack.Push(this.graphicsState.Clone());
		}

		internal void ResetGraphicsState()
		{
			if (this.graphicsState != null)
			{
				this.graphicsState.Reset();
			}
		}

		public PdfObject à1333(PdfObject obj)
		{
			// The shared store names and registers the object, and writes it at once in
			// single-pass mode.
			obj = this.resources.AddObject(obj);
			for (int index = 0; index < this.xObjects.Count; index++)
			{
				if (this.xObjects[index] == obj)
				{
					return obj;
				}
			}
			this.xObjects.Add(obj);
			return obj;
		}

		/// <summary>
		/// The returned font can be a default or an equal stored font rather than the one
		/// requested; that returned font is the one listed here.
		/// </summary>
		public PDFFont à90(PDFFont requested)
		{
			PDFFont font = this.resources.GetFont(requested);
			for (int index = 0; index < this.fonts.Count; index++)
			{
				if (this.fonts[index] == font)
				{
					return font;
				}
			}
			this.fonts.Add(font);
			return font;
		}

		public PDFFont à90(string fontName, FontStyle style, bool embed)
		{
			PDFFont font = this.resources.FindOrCreateFont(fontName, style, embed);
			for (int index = 0; index < this.fonts.Count; index++)
			{
				if (this.fonts[index] == font)
				{
					return font;
				}
			}
			this.fonts.Add(font);
			return font;
		}

		public ExtGState à423(float strokeOpacity, float fillOpacity)
		{
			// This can be null under a PDF/A validator. à593.Add ignores null, so nothing is
			// listed and null is returned.
			ExtGState gs = this.resources.CreateExtGState(strokeOpacity, fillOpacity);
			return this.AddExtGStateToPage(gs);
		}

		public ExtGState à423(ExtGState gs)
		{
			gs = this.resources.AddExtGState(gs);
			return this.AddExtGStateToPage(gs);
		}

		private ExtGState AddExtGStateToPage(ExtGState state)
		{
			for (int index = 0; index < this.extGStates.Count; index++)
			{
				if (this.extGStates[index] == state)
				{
					return state;
				}
			}
			this.extGStates.Add(state);
			return state;
		}

		/// <summary>
		/// Inline images are stored document-wide but never listed on the page.
		/// </summary>
		public PDFImage à163(Image source, int hash, ColorSpace colorSpace, bool isInline, PDFImage baseImage, int imageOptions)
		{
			PDFImage image = this.resources.GetOrCreateImage(source, hash, colorSpace, isInline, baseImage, imageOptions, false);
			this.AddImageToPage(image, isInline);
			return image;
		}

		internal PDFImage AddImageFromSource(Uri uri, string path, Stream source, ColorSpace colorSpace, bool isInline, PDFImage baseImage, int imageOptions)
		{
			PDFImage image = this.resources.LoadImage(uri, path, source, colorSpace, isInline, baseImage, imageOptions, false);
			this.AddImageToPage(image, isInline);
			return image;
		}

		public PDFImage à163(int width, int height, à14 kind, byte[] data, int bits, string csLookup, ColorSpace colorSpace)
		{
			PDFImage image = this.resources.CreateRawImage(width, height, kind, data, bits, csLookup, colorSpace);
			this.AddImageToPage(image, false);
			return image;
		}

		/// <summary>
		/// Reused images from another document are imported into a PDFEditor target. An image
		/// without a name gets "I", then fileId, then the local image count, for example "I" +
		/// fileId + "0" for the page's first image. register routes the image through FindImage.
		/// </summary>
		internal PDFImage AddImageResource(PDFImage image, bool isInline, bool register)
		{
			if (image == null)
			{
				return null;
			}
			if (!image.IsNew)
			{
				if (((PdfObject)image).document != this.à596 && this.à596 is PDFEditor)
				{
					PDFEditor editor = (PDFEditor)this.à596;
					image = (PDFImage)PDFEditor.ImportPdfObject(ref editor, image);
				}
				if (image.r == null || image.r == string.Empty)
				{
					image.r = string.Format("I{0}{1}", this.à596.fileId, this.images.Count);
				}
			}
			if (register)
			{
				image = this.resources.FindImage(image);
			}
			this.AddImageToPage(image, isInline);
			return image;
		}

		private void AddImageToPage(PDFImage image, bool isInline)
		{
			if (image == null || isInline)
			{
				return;
			}
			for (int index = 0; index < this.images.Count; index++)
			{
				if (this.images[index] == image)
				{
					return;
				}
			}
			this.images.Add(image);
		}

		internal PdfAnnot AddAnnot(PdfAnnot annot)
		{
			PdfAnnot pdfAnnot = this.resources.AddAnnot(annot);
			for (int index = 0; index < this.annots.Count; index++)
			{
				if (this.annots[index] == pdfAnnot)
				{
					return pdfAnnot;
				}
			}
			this.annots.Add(pdfAnnot);
			return pdfAnnot;
		}

		internal void AddFormField(PdfField field, bool addToForm, bool addToAnnots)
		{
			// The field goes straight into the local annotation list without passing through
			// AddAnnot.
			this.resources.AddFormField(field, addToForm);
			if (addToAnnots)
			{
				this.annots.Add(field);
			}
		}

		internal PDFLayerBase AddLayer(PDFLayerBase layer)
		{
			// The shared store keeps the layer's root, while this list keeps the layer exactly as
			// passed.
			this.resources.AddLayer(layer);
			for (int index = 0; index < this.layers.Size; index++)
			{
				if (this.layers[index] == layer)
				{
					return this.layers[index];
				}
			}
			this.layers.Add(layer);
			return layer;
		}

		internal SeparationColorObject AddSpotColor(SpotColor spotColor)
		{
			// A null spot color gives a null separation, which the list ignores.
			SeparationColorObject separation = this.resources.AddSpotColor(spotColor);
			for (int index = 0; index < this.spotColors.Count; index++)
			{
				if (this.spotColors[index] == (PdfObject)separation)
				{
					return separation;
				}
			}
			this.spotColors.Add(separation);
			return separation;
		}

		internal PatternColorObject AddPatternColor(PatternColor patternColor)
		{
			PatternColorObject pattern = this.resources.AddPatternColor(patternColor);
			for (int index = 0; index < this.patternColors.Count; index++)
			{
				if (this.patternColors[index] == (PdfObject)pattern)
				{
					return pattern;
				}
			}
			this.patternColors.Add(pattern);
			return pattern;
		}

		internal PDFShading AddShading(PDFShading shading)
		{
			shading = this.resources.AddShading(shading);
			for (int index = 0; index < this.shadings.Count; index++)
			{
				if (this.shadings[index] == shading)
				{
					return shading;
				}
			}
			this.shadings.Add(shading);
			return shading;
		}

		public PDFShadingPattern à1385(PDFShading shading)
		{
			PDFShadingPattern pDFShadingPattern = this.resources.AddShadingPattern(shading);
			for (int index = 0; index < this.shadingPatterns.Count; index++)
			{
				if (this.shadingPatterns[index] == pDFShadingPattern)
				{
					return pDFShadingPattern;
				}
			}
			this.shadingPatterns.Add(pDFShadingPattern);
			return pDFShadingPattern;
		}

		internal PDFTilingPattern AddTilingPattern(PDFTilingPattern pattern)
		{
			pattern = this.resources.AddTilingPattern(pattern);
			for (int index = 0; index < this.tilingPatterns.Count; index++)
			{
				if (this.tilingPatterns[index] == pattern)
				{
					return pattern;
				}
			}
			this.tilingPatterns.Add(pattern);
			return pattern;
		}

		/// <summary>
		/// Created once, with h of -1 and this page. Creating it clears structElements;
		/// AddStructElement calls this first, so the clear happens before the new element is
		/// appended.
		/// </summary>
		private PdfStructElement GetPartElement()
		{
			if (this.partElement == null)
			{
				this.partElement = new PdfStructElement
				{
					StructType = "Part",
					Title = "Part"
				};
				this.partElement.h = -1;
				this.partElement.zo = this.à826;
				this.resources.AddStructElement(this.partElement);
				this.structElements.Clear();
			}
			return this.partElement;
		}

		/// <summary>
		/// Created through AddStructElement with register set, so it becomes a child of Part and
		/// takes a position in structElements.
		/// </summary>
		private PdfStructElement GetAnnotsElement()
		{
			if (this.annotsElement == null)
			{
				this.annotsElement = new PdfStructElement
				{
					StructType = "Lbl",
					Title = "Annots"
				};
				this.annotsElement = this.AddStructElement(this.annotsElement, true);
			}
			return this.annotsElement;
		}

		private PdfStructElement GetFormFieldsElement()
		{
			if (this.formFieldsElement == null)
			{
				this.formFieldsElement = new PdfStructElement
				{
					StructType = "Lbl",
					Title = "Form Fields"
				};
				this.formFieldsElement = this.AddStructElement(this.formFieldsElement, true);
			}
			return this.formFieldsElement;
		}

		private PdfStructElement GetFormXObjectElement()
		{
			if (this.formXObjectElement == null)
			{
				this.formXObjectElement = new PdfStructElement
				{
					StructType = "Lbl",
					Title = "Form XObject"
				};
				this.formXObjectElement = this.AddStructElement(this.formXObjectElement, true);
			}
			return this.formXObjectElement;
		}

		/// <summary>
		/// Acts only on an element that has no parent yet (l is null); an element that already has
		/// one is returned unchanged. The parent is set before the Contains test.
		/// </summary>
		internal PdfStructElement AttachStructElement(PdfObject obj, PdfStructElement element, bool isFormField)
		{
			PdfStructElement pdfStructElement = isFormField ? this.GetFormFieldsElement() : this.GetAnnotsElement();
			if (element.l == null)
			{
				element.l = pdfStructElement;
				if (!pdfStructElement.Elements.Contains(element))
				{
					element = this.resources.AddStructElement(element);
					element.e(obj, this.à826);
					pdfStructElement.Elements.Add(element);
				}
			}
			return element;
		}

		internal PdfStructElement AttachToFormXObject(PdfObject obj, PdfStructElement element)
		{
			PdfStructElement pdfStructElement = this.GetFormXObjectElement();
			if (element.l == null)
			{
				element.l = pdfStructElement;
				if (!pdfStructElement.Elements.Contains(element))
				{
					element = this.resources.AddStructElement(element);
					element.e(obj, this.à826);
					pdfStructElement.Elements.Add(element);
				}
			}
			return element;
		}

		/// <summary>
		/// Returns early when the element is already listed. An unparented element becomes a child
		/// of Part. With register set, the third element listed gets h = 2 and this page.
		/// </summary>
		internal PdfStructElement AddStructElement(PdfStructElement element, bool register)
		{
			PdfStructElement pdfStructElement = this.GetPartElement();
			PdfStructElement pdfStructElement2 = this.resources.AddStructElement(element);
			for (int index = 0; index < this.structElements.Count; index++)
			{
				if (this.structElements[index] == pdfStructElement2)
				{
					return pdfStructElement2;
				}
			}
			if (pdfStructElement2.l == null)
			{
				pdfStructElement2.l = pdfStructElement;
				pdfStructElement.Elements.Add(pdfStructElement2);
			}
			if (register)
			{
				pdfStructElement2.h = this.structElements.Count;
				pdfStructElement2.zo = this.à826;
				this.structElements.Add(pdfStructElement2);
			}
			return pdfStructElement2;
		}

		public virtual float à489(float y)
		{
			// Flips a y value between top-down and bottom-up: height 792 and y 100 give 692.
			return this.template.Height - y;
		}

		internal à88(DocumentBase document, float width, float height)
		{
			// A fresh resource store and a new Page serve as both template and page.
			this.resources = new DocumentResources(document);
			Page p = new Page(width, height);
			this.template = p;
			this.page = p;
			this.Initialize();
		}

		public à88(IPageTemplate pageTemplate)
		{
			this.resources = pageTemplate.Document.objectStore;
			this.template = pageTemplate;
			// Shares the document's store; à826 returns null because no page is set.
			this.page = null;
			this.Initialize();
		}

		internal à88(IPageTemplate pageTemplate, solroRio.PDFWriter.Graphics.PDFGraphics graphics, ref DocumentResources resources)
		{
			this.resources = resources;
			this.template = pageTemplate;
			// The page comes from the graphics object and is null when graphics is null.
			this.page = ((graphics != null) ? graphics.à826 : null);
			this.Initialize();
		}

		private void Initialize()
		{
			this.fonts = new à593();
			this.extGStates = new à593();
			this.images = new à593();
			this.annots = new à593();
			this.layers = new PDFLayers();
			this.spotColors = new à593();
			this.patternColors = new à593();
			this.shadings = new à593();
			this.shadingPatterns = new à593();
			this.tilingPatterns = new à593();
			this.graphicsState = new GraphicsState();
			this.graphicsStateStack = new Stack<GraphicsState>();
			this.xObjects = new à593();
			this.structElements = new List<PdfStructElement>();
			// structured starts false, so à1216 follows the document's incremental flag until
			// structured is set.
			this.structured = false;
		}
	}
}

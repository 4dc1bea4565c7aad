/*
 * Builds and writes the PDF document catalog, either new for a fresh document or wrapped around a
 * catalog object loaded from an existing file. Write first calls Register to get an object number
 * and to add embedded files to the name dictionary. It then emits the catalog dictionary with
 * layout, page mode, viewer preferences, open action, form, optional content, piece info,
 * associated files, output intents, metadata and names. After endobj it writes the layer, piece
 * info, output intent, metadata and name objects it referred to. Optional content is gathered by
 * walking the layer tree recursively into flat lists. For a loaded catalog, Close stores rebuilt
 * optional content properties in the existing dictionary.
 */
namespace solroRio.PDFWriter
{
	using solroRio.PDFWriter.Element;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Text;

	/// <summary>
	/// Represents the document catalog dictionary of the PDF document. The document catalog dictionary is the 
	/// root node from which all of the PDF document’s content is ultimately accessible.
	/// </summary>
	public class PdfCatalog : PdfObject
	{
		/// <summary>
		/// A zero value leaves /PageMode out of the output, unless bookmarks exist; in that case
		/// Write switches it to UseOutlines.
		/// </summary>
		internal PageMode InitialPageMode;

		internal bool HideToolbar;

		internal bool HideMenubar;

		internal bool HideWindowUI;

		internal bool FitWindow;

		internal bool CenterWindow;

		internal bool DisplayDocTitle;

		/// <summary>
		/// Written only when InitialPageMode is FullScreen.
		/// </summary>
		internal PageMode NonFullScreenPageMode;

		/// <summary>
		/// Written as /PageLayout, using its enum member name, only when it is non-zero.
		/// </summary>
		internal PageLayout PageLayout;

		internal PdfAction OpenAction;

		internal PDFLayers Layers;

		internal List<PdfOutputIntent> OutputIntents;

		/// <summary>
		/// Object numbers, each written as an indirect reference in the /AF array.
		/// </summary>
		internal List<int> AssociatedFileRefs;

		internal PdfXMPMetaData XmpMetadata;

		internal PdfStructTreeRoot StructTreeRoot;

		internal PdfNameDictionary NameDictionary;

		/// <summary>
		/// The loaded object this catalog was built from; setting IsModified is passed on to it.
		/// </summary>
		private PdfObject sourceObject;

		/// <summary>
		/// Preference dictionary that is read from a loaded catalog or created on the first set;
		/// Write builds its own /ViewerPreferences from the boolean fields and does not use this
		/// dictionary.
		/// </summary>
		internal PdfDictionary ViewerPreferences;

		/// <summary>
		/// Map from piece info name to object; it stays null until LoadPieceInfo or StorePieceInfo
		/// creates it.
		/// </summary>
		private Dictionary<string, PieceInfo> pieceInfos;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:solroRio.PDFWriter.PdfCatalog" /> class.
		/// </summary>
		/// <param name="doc">The document that owns the catalog.</param>
		public PdfCatalog(DocumentBase doc)
		{
			// Marks the catalog as built in memory, so piece info lookups skip the stored
			// dictionary.
			IsNew = true;
			base.document = doc;
			PageLayout = PageLayout.Default;
			InitialPageMode = PageMode.Default;
			HideToolbar = false;
			HideMenubar = false;
			HideWindowUI = false;
			FitWindow = false;
			CenterWindow = false;
			DisplayDocTitle = false;
			NonFullScreenPageMode = PageMode.UseNone;
			OpenAction = null;
			// Layers and lists start empty rather than null, so Write can read their counts
			// directly.
			Layers = new PDFLayers();
			OutputIntents = new List<PdfOutputIntent>();
			AssociatedFileRefs = new List<int>();
		}

		/// <summary>
		/// Assigns an object number only once; later calls stop after SetDocument. On the first
		/// call it appends each embedded file of the document to the name dictionary's embedded
		/// file names, creating the name dictionary if it is absent. It then registers that
		/// dictionary.
		/// </summary>
		internal override void Register(DocumentBase doc)
		{
			SetDocument(doc);
			// A positive number means the catalog is already registered, so the embedded files are
			// not appended a second time.
			if (ObjectNumber > 0)
			{
				return;
			}
			ObjectNumber = base.document.AllocateObjectNumber();
			if (doc.embeddedFiles.Count > 0)
			{
				if (NameDictionary == null)
				{
					NameDictionary = new PdfNameDictionary(doc);
				}
				List<PdfObject> names = NameDictionary.EmbeddedFiles.Names;
				for (int index = 0; index < doc.embeddedFiles.Count; index++)
				{
					names.Add((PdfObject)doc.embeddedFiles[index]);
				}
			}
			if (NameDictionary != null)
			{
				NameDictionary.Register(doc);
			}
		}

		/// <summary>
		/// Writes the catalog dictionary followed by the objects it refers to.
		/// </summary>
		public override void Write(ref PdfStreamWriter stream)
		{
			// Registering first ensures ObjectNumber is set before it is written and before the
			// encryption is keyed to it.
			Register(base.document);
			PdfEncryption encryption = base.document.encryption;
			if (encryption != null)
			{
				// Keys the encryption to this object and generation 0, so strings written inside
				// the catalog, such as action text, are encrypted for this object.
				encryption.SetObjectIds(ObjectNumber, 0);
			}
			// Records the current stream position as this object's offset.
			base.document.SetObjectOffset(ObjectNumber, (int)stream.Position);
			stream.WriteStringCrLf($"{ObjectNumber} 0 obj");
			stream.WriteStringCrLf($"<<");
			stream.WriteStringCrLf($"/Type /Catalog ");
			stream.WriteStringCrLf($"/Pages {base.document.Pages.ObjectNumber} 0 R ");
			if (PageLayout != 0)
			{
				stream.WriteStringCrLf($"/PageLayout /{PageLayout} ");
			}
			// PDF/UA output forces DisplayDocTitle on before the preferences below are written. It
			// also writes a fixed language and a Marked flag. The structure tree is referenced
			// only if it already has an object number.
			if (base.document.ComformanceLevel == ComformanceLevel.PDFUA)
			{
				DisplayDocTitle = true;
				stream.WriteStringCrLf($"/Lang(en-US)/MarkInfo<</Marked true>>");
				if (StructTreeRoot != null && StructTreeRoot.ObjectNumber > 0)
				{
					stream.WriteStringCrLf($"/StructTreeRoot {StructTreeRoot.ObjectNumber} 0 R ");
				}
			}
			// Bookmarks add an /Outlines reference to the document's contentElement and turn a
			// page mode of zero into UseOutlines.
			if (base.document.Bookmarks.Count > 0)
			{
				stream.WriteStringCrLf($"/Outlines {base.document.contentElement.ObjectNumber} 0 R ");
				if (InitialPageMode == 0)
				{
					InitialPageMode = PageMode.UseOutlines;
				}
			}
			// Page modes that older versions lack are downgraded to UseNone. Below version value
			// 2, both UseOC and UseAttachments are dropped; below 3, only UseAttachments is. For
			// example, version 2 with UseAttachments writes /PageMode /UseNone, while UseOC at
			// version 2 is kept.
			if (InitialPageMode != 0)
			{
				int version = (int)base.document.Version;
				PageMode pageMode = InitialPageMode;
				if (version < 2)
				{
					if (InitialPageMode == PageMode.UseOC || InitialPageMode == PageMode.UseAttachments)
					{
						pageMode = PageMode.UseNone;
					}
				}
				else if (version < 3 && InitialPageMode == PageMode.UseAttachments)
				{
					pageMode = PageMode.UseNone;
				}
				stream.WriteStringCrLf($"/PageMode /{pageMode} ");
			}
			// Every viewer preference flag is written, true or false.
			stream.WriteStringCrLf($"/ViewerPreferences <<");
			stream.WriteStringCrLf($"/HideToolbar {PdfNumberFormat.FormatBool(HideToolbar)} ");
			stream.WriteStringCrLf($"/HideMenubar {PdfNumberFormat.FormatBool(HideMenubar)} ");
			stream.WriteStringCrLf($"/HideWindowUI {PdfNumberFormat.FormatBool(HideWindowUI)} ");
			stream.WriteStringCrLf($"/FitWindow {PdfNumberFormat.FormatBool(FitWindow)} ");
			stream.WriteStringCrLf($"/CenterWindow {PdfNumberFormat.FormatBool(CenterWindow)} ");
			stream.WriteStringCrLf($"/DisplayDocTitle {PdfNumberFormat.FormatBool(DisplayDocTitle)} ");
			if (InitialPageMode == PageMode.FullScreen)
			{
				stream.WriteStringCrLf($"/NonFullScreenPageMode /{NonFullScreenPageMode} ");
			}
			stream.WriteStringCrLf($">>");
			// Each recognised action type writes its own entries inside the /OpenAction
			// dictionary; any other PdfAction subtype leaves it as an empty << >>.
			if (OpenAction != null)
			{
				stream.WriteStringCrLf($"/OpenAction <<");
				if (OpenAction is PdfGoToAction)
				{
					PdfGoToAction goToAction = (PdfGoToAction)OpenAction;
					stream.WriteStringCrLf(PdfGoToAction.GetActionString(ref goToAction));
				}
				else if (OpenAction is JScriptAction)
				{
					JScriptAction scriptAction = (JScriptAction)OpenAction;
					JScriptAction.WriteAction(ref stream, scriptAction.script, encryption);
				}
				else if (OpenAction is LaunchAction)
				{
					LaunchAction launchAction = (LaunchAction)OpenAction;
					LaunchAction.WriteAction(ref stream, launchAction.fileName, encryption);
				}
				else if (OpenAction is URIAction)
				{
					URIAction uriAction = (URIAction)OpenAction;
					URIAction.WriteAction(ref stream, uriAction.uri, encryption);
				}
				stream.WriteStringCrLf($">>");
			}
			// /AcroForm is written only when the form holds fields.
			if (base.document.Form.Fields.Size > 0)
			{
				stream.WriteStringCrLf($"/AcroForm {base.document.Form.ObjectNumber} 0 R");
			}
			if (Layers.Size > 0)
			{
				// The optional content dictionary is written inline right after its key.
				stream.WriteStringCrLf("/OCProperties");
				WriteOCProperties(ref stream, ref encryption);
			}
			// Writes /PieceInfo references only when the map has entries; the objects themselves
			// are written after endobj.
			WritePieceInfoEntries(ref ((PdfObject)this).document, ref stream, ref pieceInfos);
			if (AssociatedFileRefs != null && AssociatedFileRefs.Count > 0)
			{
				stream.WriteStringEnd("/AF [");
				for (int count = AssociatedFileRefs.Count, index = 0; index < count; index++)
				{
					stream.WriteStringEnd($"{AssociatedFileRefs[index]} 0 R ");
				}
				stream.WriteStringCrLf($"]");
			}
			// Output intent objects get their numbers here through Register and are written after
			// endobj.
			WriteOutputIntentRefs(ref ((PdfObject)this).document, ref stream, ref OutputIntents);
			if (XmpMetadata != null)
			{
				// Registering gives the metadata an object number before its reference is written.
				XmpMetadata.Register(base.document);
				stream.WriteEncodedString($"/Metadata {XmpMetadata.ObjectNumber} 0 R");
			}
			if (NameDictionary != null)
			{
				stream.WriteEncodedString($"/Names {NameDictionary.ObjectNumber} 0 R");
			}
			stream.WriteStringCrLf($">>");
			stream.WriteStringCrLf($"endobj");
			// Objects referenced above are written after the catalog's endobj, each as its own
			// top-level object.
			for (int layerIndex = 0; layerIndex < Layers.Size; layerIndex++)
			{
				Layers[layerIndex].Write(ref stream);
			}
			WritePieceInfos(ref stream, ref pieceInfos);
			WriteOutputIntents(ref stream, ref OutputIntents);
			if (XmpMetadata != null)
			{
				XmpMetadata.Write(ref stream);
			}
			if (NameDictionary != null)
			{
				NameDictionary.Write(ref stream);
			}
		}

		/// <summary>
		/// Writes the optional content properties dictionary. It first flattens the layer tree into
		/// lists of all layers, off layers, zoom layers, locked layers and root radio groups. It
		/// then writes /OCGs and the default configuration /D, which holds /Order, /OFF, /RBGroups,
		/// /Locked, the /AS usage array and /ListMode. The caller must already have written the
		/// /OCProperties key.
		/// </summary>
		private void WriteOCProperties(ref PdfStreamWriter stream, ref PdfEncryption encryption)
		{
			PDFLayerBase layer;
			PDFLayers allLayers = new PDFLayers();
			PDFLayers offLayers = new PDFLayers();
			PDFLayers zoomLayers = new PDFLayers();
			PDFLayers lockedLayers = new PDFLayers();
			PDFLayers radioGroups = new PDFLayers();
			for (int index = 0; index < Layers.Size; index++)
			{
				layer = Layers[index];
				// Attaches each top-level layer to the document before its tree is collected.
				layer.SetDocument(base.document);
				CollectLayers(layer, ref allLayers, ref offLayers, ref zoomLayers, ref lockedLayers, ref radioGroups);
			}
			stream.WriteStringCrLf(" << ");
			stream.WriteStringEnd("/OCGs [");
			for (int index = 0; index < allLayers.Size; index++)
			{
				stream.WriteStringEnd($" {allLayers[index].ObjectNumber} 0 R");
			}
			stream.WriteStringCrLf("]");
			stream.WriteStringCrLf("/D <<");
			stream.WriteStringEnd("/Order [");
			// /Order walks the original tree rather than the flat list, so the nesting shown in
			// the layer panel is kept.
			for (int index = 0; index < Layers.Size; index++)
			{
				WriteLayerOrder(ref stream, ref encryption, Layers[index]);
			}
			stream.WriteStringCrLf("]");
			if (offLayers.Size > 0)
			{
				stream.WriteStringEnd("/OFF [");
				for (int index = 0; index < offLayers.Size; index++)
				{
					stream.WriteStringEnd($" {offLayers[index].ObjectNumber} 0 R");
				}
				stream.WriteStringCrLf("]");
			}
			if (radioGroups.Size > 0)
			{
				stream.WriteStringEnd("/RBGroups [");
				// Tracks whether a radio group bracket is still open, so WriteRadioGroup can close
				// it before opening the next one and the last one is closed here; two root groups
				// A and B give [[A refs][B refs]].
				bool groupOpen = false;
				for (int index = 0; index < radioGroups.Size; index++)
				{
					WriteRadioGroup(ref stream, radioGroups[index], ref groupOpen);
				}
				if (groupOpen)
				{
					stream.WriteStringEnd("]");
				}
				stream.WriteStringCrLf("]");
			}
			// /Locked is written only when the version value is greater than 2.
			if (lockedLayers.Size > 0 && (int)base.document.Version > 2)
			{
				stream.WriteStringEnd("/Locked [");
				for (int index = 0; index < lockedLayers.Size; index++)
				{
					stream.WriteStringEnd($" {lockedLayers[index].ObjectNumber} 0 R");
				}
				stream.WriteStringCrLf("]");
			}
			// One reference array shared by the export, print and view usage entries.
			StringBuilder builder = new StringBuilder();
			builder.Append("[");
			for (int index = 0; index < allLayers.Size; index++)
			{
				layer = allLayers[index];
				if (layer is PDFLayer)
				{
					builder.Append($" {layer.ObjectNumber} 0 R");
				}
			}
			builder.Append("]");
			string layerRefs = builder.ToString();
			// The /AS array is skipped only for incremental saves that also set SkipLayersAS.
			if (!base.document.isIncremental || !base.document.SkipLayersAS)
			{
				stream.WriteStringEnd("/AS [");
				stream.WriteStringEnd($"<</Event/Export/Category[/Export]/OCGs {layerRefs}>>");
				// The zoom usage entry lists only layers with a positive minimum or maximum zoom.
				if (zoomLayers.Size > 0)
				{
					stream.WriteStringEnd("<</Event/View/Category[/Zoom]/OCGs [");
					for (int index = 0; index < zoomLayers.Size; index++)
					{
						stream.WriteStringEnd($" {zoomLayers[index].ObjectNumber} 0 R");
					}
					stream.WriteStringEnd("]>>");
				}
				stream.WriteStringEnd($"<</Event/Print/Category[/Print]/OCGs {layerRefs}>>");
				stream.WriteStringEnd($"<</Event/View/Category[/View]/OCGs {layerRefs}>>");
				stream.WriteStringCrLf("]");
			}
			if (base.document.OCGListMode == OCGListMode.VisiblePages)
			{
				stream.WriteStringCrLf($"/ListMode /VisiblePages");
			}
			stream.WriteStringCrLf(">>");
			stream.WriteStringCrLf(">>");
		}

		/// <summary>
		/// Walks a layer and its sublayers depth first. Each PDFLayer goes into allLayers, and also
		/// into offLayers when off, into zoomLayers when ZoomMin or ZoomMax is positive, and into
		/// lockedLayers when locked. Any radio group layer without a parent goes into radioGroups.
		/// Other layer types are not listed, but their sublayers are still walked.
		/// </summary>
		private static void CollectLayers(PDFLayerBase layer, ref PDFLayers allLayers, ref PDFLayers offLayers, ref PDFLayers zoomLayers, ref PDFLayers lockedLayers, ref PDFLayers radioGroups)
		{
			PDFLayers subLayers;
			if (layer is PDFLayer)
			{
				allLayers.Add(layer);
				PDFLayer pdfLayer = (PDFLayer)layer;
				if (!pdfLayer.On)
				{
					offLayers.Add(layer);
				}
				if (pdfLayer.ZoomMax > 0f || pdfLayer.ZoomMin > 0f)
				{
					zoomLayers.Add(layer);
				}
				if (pdfLayer.Locked)
				{
					lockedLayers.Add(layer);
				}
			}
			if (layer.IsRadioGroup && layer.parentLayer == null)
			{
				radioGroups.Add(layer);
			}
			subLayers = layer.SubLayers;
			for (int index = 0; index < subLayers.Size; index++)
			{
				CollectLayers(subLayers[index], ref allLayers, ref offLayers, ref zoomLayers, ref lockedLayers, ref radioGroups);
			}
		}

		/// <summary>
		/// Writes one radio group tree into /RBGroups. A root layer (no parent) closes any open
		/// group and opens a new bracket, and each PDFLayer in the tree adds its reference.
		/// Recursion stops at any layer that is not a radio group, so that layer's children are
		/// skipped.
		/// </summary>
		private static void WriteRadioGroup(ref PdfStreamWriter stream, PDFLayerBase layer, ref bool groupOpen)
		{
			if (!layer.IsRadioGroup)
			{
				return;
			}
			if (layer.parentLayer == null)
			{
				if (groupOpen)
				{
					stream.WriteStringEnd("]");
				}
				stream.WriteStringEnd("[");
				groupOpen = true;
			}
			if (layer is PDFLayer)
			{
				stream.WriteStringEnd($" {layer.ObjectNumber} 0 R");
			}
			PDFLayers subLayers = layer.SubLayers;
			if (subLayers.Size > 0)
			{
				for (int index = 0; index < subLayers.Size; index++)
				{
					WriteRadioGroup(ref stream, subLayers[index], ref groupOpen);
				}
			}
		}

		/// <summary>
		/// Writes one layer's part of /Order. Layers with ShowOnPanel false are left out together
		/// with their subtrees. A non-title layer writes its reference, and any sublayers follow in
		/// a nested array; for a title layer, that array starts with the title string. So title T
		/// with layers A and B gives [(T) A B], and layer L with child C gives L [C].
		/// </summary>
		private static void WriteLayerOrder(ref PdfStreamWriter stream, ref PdfEncryption encryption, PDFLayerBase layer)
		{
			PDFLayers subLayers;
			bool isTitle = true;
			if (!layer.ShowOnPanel)
			{
				return;
			}
			if (!(layer is PDFLayerTitle))
			{
				isTitle = false;
				stream.WriteStringEnd($" {layer.ObjectNumber} 0 R");
			}
			subLayers = layer.SubLayers;
			if (subLayers.Size > 0)
			{
				stream.WriteStringEnd("[");
				if (isTitle)
				{
					string title = ((PDFLayerTitle)layer).Title;
					if (!Helper.IsNullOrEmpty(title))
					{
						PdfString.WriteString(ref stream, title, encryption);
					}
				}
				for (int index = 0; index < subLayers.Size; index++)
				{
					WriteLayerOrder(ref stream, ref encryption, subLayers[index]);
				}
				stream.WriteStringEnd("]");
			}
		}

		/// <summary>
		/// Initializes a new Catalog from template.
		/// </summary>
		public PdfCatalog(PdfObject template)
		{
			// Marks the catalog as loaded, so piece info lookups read the stored dictionary.
			IsNew = false;
			base.document = template.document;
			base.dictionary = template.dictionary;
			pendingOffset = template.pendingOffset;
			SetObjectIds(template.ObjectNumber, template.generation);
			// Kept so that changes to IsModified also reach the loaded object.
			sourceObject = template;
			ViewerPreferences = null;
			// Viewer preferences may be stored inline or as an indirect object whose dictionary is
			// used; any other form leaves ViewerPreferences null.
			PdfData value = base.dictionary[PdfKey.ViewerPreferences];
			if (value != null)
			{
				if (value.DataType == PdfDataType.Dictionary)
				{
					ViewerPreferences = (PdfDictionary)value;
				}
				else if (value.DataType == PdfDataType.ObjRef)
				{
					PdfObject preferences = XRefReader.LoadObject(((PdfObjectReference)value).ObjectNumber(), base.document);
					if (preferences != null && preferences.dictionary != null)
					{
						ViewerPreferences = preferences.dictionary;
					}
				}
			}
			// A loaded catalog starts with no layers; Close rebuilds OCProperties only after
			// layers are added.
			Layers = new PDFLayers();
		}

		internal PdfObjectReference GetPagesRef()
		{
			return GetObjectRef("Pages");
		}

		internal PdfObjectReference GetAcroFormRef()
		{
			return GetObjectRef("AcroForm");
		}

		internal PdfObjectReference GetOutlinesRef()
		{
			return GetObjectRef("Outlines");
		}

		/// <summary>
		/// Reads a boolean viewer preference by name; a missing dictionary, a missing entry or a
		/// non-boolean value all give false.
		/// </summary>
		internal bool ParseObjectRef(string name)
		{
			if (ViewerPreferences != null)
			{
				PdfData value = ViewerPreferences[name];
				if (value != null && value.DataType == PdfDataType.Bool)
				{
					return ((PdfBool)value).BoolValue;
				}
			}
			return false;
		}

		/// <summary>
		/// Stores a boolean viewer preference under the given name.
		/// </summary>
		internal void GetString(string name, bool value)
		{
			SetViewerPreferenceItem(name, new PdfBool(value));
		}

		/// <summary>
		/// Creates the preference dictionary on first use and links it into the catalog dictionary.
		/// It then adds or replaces the entry and marks the catalog modified, which also flags the
		/// source object.
		/// </summary>
		internal void SetViewerPreferenceItem(string name, PdfData value)
		{
			if (ViewerPreferences == null)
			{
				ViewerPreferences = new PdfDictionary();
				SetDictionaryItem(PdfKey.ViewerPreferences, ViewerPreferences);
			}
			ViewerPreferences.AddOrUpdate(name, value);
			IsModified = true;
		}

		internal PieceInfo GetArray(string name)
		{
			return LoadPieceInfo(name, ref ((PdfObject)this).document, ref pieceInfos, ref ((PdfObject)this).dictionary, IsNew);
		}

		/// <summary>
		/// Checks the cache first. For a loaded object it then follows the stored /PieceInfo entry
		/// of that name, which must be an indirect reference, loads the object and wraps it. It
		/// points the cross-reference entry at the wrapper and caches the result. Empty names, new
		/// objects and any missing or mistyped entry return null, and a null result is not cached.
		/// </summary>
		internal static PieceInfo LoadPieceInfo(string name, ref DocumentBase doc, ref Dictionary<string, PieceInfo> pieceInfoMap, ref PdfDictionary objectDictionary, bool isNew)
		{
			if (Helper.IsNullOrEmpty(name))
			{
				return null;
			}
			if (pieceInfoMap == null)
			{
				pieceInfoMap = new Dictionary<string, PieceInfo>();
			}
			if (pieceInfoMap.ContainsKey(name))
			{
				return pieceInfoMap[name];
			}
			if (!isNew && objectDictionary != null)
			{
				PdfData value = objectDictionary[PdfKey.PieceInfo];
				if (value != null && value.DataType == PdfDataType.Dictionary)
				{
					value = ((PdfDictionary)value)[name];
					if (value != null && value.DataType == PdfDataType.ObjRef)
					{
						PdfObjectReference reference = (PdfObjectReference)value;
						// Skips references whose object number lies at or beyond the end of the
						// cross-reference table.
						if (reference.ObjectNumber() < doc.xrefTable.Count)
						{
							PdfObject loaded = XRefReader.LoadObject(reference.ObjectNumber(), doc);
							if (loaded != null)
							{
								PieceInfo pieceInfo = new PieceInfo(loaded);
								doc.xrefTable.GetEntry(reference.ObjectNumber()).Target = pieceInfo;
								pieceInfoMap.Add(name, pieceInfo);
								return pieceInfo;
							}
						}
					}
				}
			}
			return null;
		}

		internal void SetPieceInfo(PieceInfo pieceInfo)
		{
			StorePieceInfo(pieceInfo, ref ((PdfObject)this).document, ref pieceInfos, ref ((PdfObject)this).dictionary, IsNew);
		}

		/// <summary>
		/// Adds or replaces the piece info in the map, keyed by its Name. For a loaded object it
		/// also registers it and marks it modified, then ties a still-empty cross-reference entry
		/// to it. Finally it stores a reference in the object's /PieceInfo dictionary, replacing
		/// the entry with a new dictionary if it is absent or not a dictionary. For a new object
		/// only the map changes.
		/// </summary>
		internal static void StorePieceInfo(PieceInfo pieceInfo, ref DocumentBase doc, ref Dictionary<string, PieceInfo> pieceInfoMap, ref PdfDictionary objectDictionary, bool isNew)
		{
			if (pieceInfoMap == null)
			{
				pieceInfoMap = new Dictionary<string, PieceInfo>();
			}
			if (pieceInfoMap.ContainsKey(pieceInfo.Name))
			{
				pieceInfoMap[pieceInfo.Name] = pieceInfo;
			}
			else
			{
				pieceInfoMap.Add(pieceInfo.Name, pieceInfo);
			}
			if (!isNew && doc != null && objectDictionary != null)
			{
				pieceInfo.Register(doc);
				pieceInfo.IsModified = true;
				PdfData value;
				PdfDictionary pieceInfoDictionary;
				if (pieceInfo.ObjectNumber < doc.xrefTable.Count)
				{
					XrefEntry entry = doc.xrefTable.GetEntry(pieceInfo.ObjectNumber);
					// An entry that already points at an object is left as it is.
					if (entry != null && entry.Target == null)
					{
						entry.Target = pieceInfo;
					}
				}
				value = objectDictionary[PdfKey.PieceInfo];
				if (value != null && value.DataType == PdfDataType.Dictionary)
				{
					pieceInfoDictionary = (PdfDictionary)value;
				}
				else
				{
					pieceInfoDictionary = new PdfDictionary();
					objectDictionary.AddOrUpdate(PdfKey.PieceInfo, pieceInfoDictionary);
				}
				pieceInfoDictionary.AddOrUpdate(pieceInfo.Name, new PdfObjectReference((PdfObject)pieceInfo));
			}
		}

		/// <summary>
		/// Registers each non-null piece info and writes name-to-reference pairs inside /PieceInfo.
		/// It returns true only if at least one pair was written; a map holding only nulls still
		/// writes an empty /PieceInfo &lt;&lt; &gt;&gt;.
		/// </summary>
		internal static bool WritePieceInfoEntries(ref DocumentBase doc, ref PdfStreamWriter stream, ref Dictionary<string, PieceInfo> pieceInfoMap)
		{
			bool written = false;
			if (pieceInfoMap != null && pieceInfoMap.Count > 0)
			{
				stream.WriteStringEnd("/PieceInfo <<");
				PieceInfo pieceInfo;
				foreach (string key in pieceInfoMap.Keys)
				{
					pieceInfo = pieceInfoMap[key];
					if (pieceInfo != null)
					{
						pieceInfo.Register(doc);
						stream.WriteStringEnd($"/{key} {pieceInfo.ObjectNumber} 0 R ");
						written = true;
					}
				}
				stream.WriteStringCrLf(">>");
			}
			return written;
		}

		/// <summary>
		/// Writes each non-null piece info object; meant to run after the references from
		/// WritePieceInfoEntries have been written.
		/// </summary>
		internal static void WritePieceInfos(ref PdfStreamWriter stream, ref Dictionary<string, PieceInfo> pieceInfoMap)
		{
			if (pieceInfoMap != null && pieceInfoMap.Count > 0)
			{
				PieceInfo pieceInfo;
				foreach (string key in pieceInfoMap.Keys)
				{
					pieceInfo = pieceInfoMap[key];
					if (pieceInfo != null)
					{
						pieceInfo.Write(ref stream);
					}
				}
			}
		}

		/// <summary>
		/// Registers each non-null output intent and writes its reference in /OutputIntents. It
		/// returns whether any was written; a list holding only nulls gives an empty array.
		/// </summary>
		internal static bool WriteOutputIntentRefs(ref DocumentBase doc, ref PdfStreamWriter stream, ref List<PdfOutputIntent> intents)
		{
			bool written = false;
			if (intents != null && intents.Count > 0)
			{
				stream.WriteStringEnd("/OutputIntents [");
				int count = intents.Count;
				PdfOutputIntent intent;
				for (int index = 0; index < count; index++)
				{
					intent = intents[index];
					if (intent != null)
					{
						intent.Register(doc);
						stream.WriteStringEnd($"{intent.ObjectNumber} 0 R ");
						written = true;
					}
				}
				stream.WriteStringCrLf("]");
			}
			return written;
		}

		/// <summary>
		/// Writes the output intent objects themselves, skipping null entries.
		/// </summary>
		internal static void WriteOutputIntents(ref PdfStreamWriter stream, ref List<PdfOutputIntent> intents)
		{
			if (intents != null && intents.Count > 0)
			{
				int count = intents.Count;
				PdfOutputIntent intent;
				for (int index = 0; index < count; index++)
				{
					intent = intents[index];
					if (intent != null)
					{
						intent.Write(ref stream);
					}
				}
			}
		}

		/// <summary>
		/// Setting the flag on a loaded catalog also sets it on the source object.
		/// </summary>
		public override bool IsModified
		{
			get
			{
				return modified;
			}
			set
			{
				modified = value;
				if (sourceObject != null)
				{
					sourceObject.IsModified = value;
				}
			}
		}

		/// <summary>
		/// On the first close, when the catalog is modified and has layers, rebuilds the optional
		/// content dictionary into a memory buffer. It stores those bytes as the OCProperties value
		/// in the existing dictionary and writes only the layers marked new. The closed flag is set
		/// even when nothing was rebuilt.
		/// </summary>
		public override void Close(ref PdfStreamWriter stream)
		{
			if (IsClosed)
			{
				return;
			}
			if (!closed && IsModified && Layers.Size > 0)
			{
				// Keys the encryption to the catalog's object number, so layer titles in the
				// buffered bytes are encrypted for this object.
				PdfEncryption encryption = base.document.encryption;
				if (encryption != null)
				{
					encryption.SetObjectIds(ObjectNumber, 0);
				}
				PdfStreamWriter buffer = new MemoryStreamWriter();
				WriteOCProperties(ref buffer, ref encryption);
				base.dictionary.AddOrUpdate("OCProperties", new PdfBytes(((MemoryStreamWriter)buffer).Buffer, (int)buffer.Position));
				PDFLayerBase layer;
				for (int index = 0; index < Layers.Size; index++)
				{
					layer = Layers[index];
					if (layer.IsNew)
					{
						layer.Write(ref stream);
					}
				}
			}
			closed = true;
		}
	}
}

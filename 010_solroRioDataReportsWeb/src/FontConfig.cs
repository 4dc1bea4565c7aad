/*
 * Loads font file settings from FontInfo.xml in a root path's Font folder and keeps the parsed
 * result in the ASP.NET cache. Each Font element with a Name attribute yields one font entry, and
 * its child elements map a Style of Regular, Bold, Italic or BoldItalic to a FileName. One static
 * lock serialises every call, so the cache check, file read and cache insert run as one step per
 * caller.
 */
using System;
using System.Web;
using System.Xml;
using System.IO;
using solroRio.DataReports;
using solroRio.DataReports.PDFExport;

namespace solroRio.DataReports.Web {
	/// <summary>字体文件配置管理类</summary>
	internal class FontConfig {
		private static object _syncRoot = new object();
		private static string _fontFileName = "FontInfo.xml";

        /// <summary>获取HTML、PDF生成时所需的字体文件信息</summary>
		internal static FontFileInfos GetFontInfos(System.Web.HttpContext context, string rootPath) {
			lock(_syncRoot) {
				if (solroRio.DataReports.Web.WebHelper.IsNullOrEmpty(rootPath))
					return null;

				string cacheKey = GetCacheKey(rootPath);

				//获取缓存信息
				object cached = context.Cache[cacheKey];
				if (cached != null)
					return (FontFileInfos)cached;

				// rootPath is joined without a separator, so it must already end with one. A
				// missing file returns null and nothing is cached, so later calls look for the
				// file again.
				string path = rootPath + "Font\\";
				//检查文件
				if (!System.IO.File.Exists(path + FontConfig._fontFileName))
					return null;

				path += FontConfig._fontFileName;
				FontFileInfos infos = new FontFileInfos();

				XmlDocument document = new XmlDocument();
				// With no resolver set, loading does not fetch external DTDs or entities.
				document.XmlResolver = null;
				document.Load(path);

				XmlElement element;

				foreach (XmlNode node in document.DocumentElement.ChildNodes) {

					//进行XmlDocument的类型进行判断
					if (node.NodeType == XmlNodeType.Element) {

						element = (XmlElement)node;

						if(element.Name=="Font"){

							string fontName = element.GetAttribute("Name");

							if(!solroRio.DataReports.Web.WebHelper.IsNullOrEmpty(fontName)) {

								solroRio.DataReports.PDFExport.FontFileInfo info = new FontFileInfo(fontName);
								// The entry is added before its styles are read, so a font with no
								// valid style children is still listed, with no file names set.
								infos.a286(info);

								XmlElement child;

								foreach (XmlNode childNode in element.ChildNodes) {

									if(childNode.NodeType==XmlNodeType.Element) {

										child = (XmlElement)childNode;

										string style = child.GetAttribute("Style");

										if(!solroRio.DataReports.Web.WebHelper.IsNullOrEmpty(style)) {

											string fileName = child.GetAttribute("FileName");

											if(!solroRio.DataReports.Web.WebHelper.IsNullOrEmpty(fileName)) {

												// Style matching is case-sensitive; unknown styles
												// are ignored and a repeated style overwrites the
												// earlier file name.
												if(style.Equals("Regular")) {
													info.Regular = fileName;
												} else if(style.Equals("Bold")) {
													info.Bold = fileName;
												} else if(style.Equals("Italic")) {
													info.Italic = fileName;
												} else if(style.Equals("BoldItalic")) {
													info.BoldItalic = fileName;
												}
											}
										}
									}
								}
							}
						}
					}
				}

				//缓存
				context.Cache.Insert(cacheKey,infos,null,System.DateTime.MaxValue,TimeSpan.FromMinutes(10),System.Web.Caching.CacheItemPriority.NotRemovable,null);

				return infos;

			}
		}

		private static string GetCacheKey(string rootPath) {
			// The key is built from the hash of the lowercased path, so roots that differ only in
			// letter case share one entry.
			return string.Format("drFI{0}",rootPath.ToLower().GetHashCode());
		}
	}
}

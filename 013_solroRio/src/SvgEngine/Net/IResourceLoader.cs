/*
 * Loads an IResource for a Uri, or fills a given IResource from a Uri and a Stream.
 */
using System;
using System.IO;

namespace SvgEngine.Net {
    public interface IResourceLoader {
        // Methods
        IResource Load(Uri uri);
        void LoadInto(Uri uri, IResource resource, Stream stream);
    } // IResourceLoader
} // Namespace

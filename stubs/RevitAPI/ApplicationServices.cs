// Stand-in for Autodesk Revit's API (RevitAPI.dll: Autodesk.Revit.ApplicationServices, .Utility, .Attributes,
// .Exceptions): NOT the real library.
// Stand-in API: new Application(versionNumber, versionBuild, language); application.AddAsset(asset) puts an
// asset in its library; new Asset(name, assetType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.Utility;

namespace Autodesk.Revit.ApplicationServices
{
    public enum LanguageType { Unknown = -1, English_USA = 0, German = 1, Spanish = 2, French = 3, Italian = 4, Dutch = 5, Chinese_Simplified = 6, Chinese_Traditional = 7, Japanese = 8, Korean = 9, Russian = 10, Czech = 11, Polish = 12, Hungarian = 13, Brazilian_Portuguese = 14, English_GB = 15 }

    public class DocumentSet : IEnumerable
    {
        readonly List<Document> items;
        internal DocumentSet(IEnumerable<Document> items) { this.items = items.ToList(); }
        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    /// <summary>The session: its open documents and its asset library.</summary>
    public class Application
    {
        internal readonly List<Document> DocumentList = new List<Document>();
        readonly List<Asset> assets = new List<Asset>();

        /// <summary>
        /// Built directly from a version, build and language in this stub, whereas Revit hands
        /// add-ins the running session's Application, whose version values come from the installed
        /// program.
        /// </summary>
        public Application(string versionNumber = "2017", string versionBuild = "", LanguageType language = LanguageType.English_USA)
        {
            VersionNumber = versionNumber;
            VersionBuild = versionBuild;
            Language = language;
        }

        public string VersionNumber { get; }
        public string VersionName { get { return "Autodesk Revit " + VersionNumber; } }
        public string VersionBuild { get; }
        public LanguageType Language { get; }
        public DocumentSet Documents { get { return new DocumentSet(DocumentList); } }

        /// <summary>Opens the file as an empty document with that path (the stand-in cannot read .rvt contents).</summary>
        public Document OpenDocumentFile(string fileName)
        {
            if (!System.IO.File.Exists(fileName)) throw new Autodesk.Revit.Exceptions.FileNotFoundException("The file '" + fileName + "' does not exist.");
            return new Document(fileName, this);
        }

        /// <summary>
        /// Returns only the assets of that type given to AddAsset, or none, whereas Revit returns
        /// those in its installed asset libraries.
        /// </summary>
        public AssetSet get_Assets(AssetType assetType) { return new AssetSet(assets.Where(a => a.AssetType == assetType)); }
        public void AddAsset(Asset asset) { assets.Add(asset); }
    }
}

namespace Autodesk.Revit.Utility
{
    public enum AssetType { Appearance = 4, Structural = 5, Thermal = 6, Content = 7 }

    public class Asset
    {
        public Asset(string name, AssetType assetType) { Name = name; AssetType = assetType; }
        public string Name { get; }
        public AssetType AssetType { get; }
    }

    public class AssetSet : IEnumerable
    {
        readonly List<Asset> items;
        internal AssetSet(IEnumerable<Asset> items) { this.items = items.ToList(); }
        public int Size { get { return items.Count; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Automatic = 0, Manual = 1, ReadOnly = 2 }
    public enum JournalingMode { UsingCommandData = 0, NoCommandData = 1 }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class JournalingAttribute : Attribute
    {
        public JournalingAttribute(JournalingMode mode) { Mode = mode; }
        public JournalingMode Mode { get; }
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.Exception { public ApplicationException(string message) : base(message) { } }
    public class InvalidOperationException : ApplicationException { public InvalidOperationException(string message) : base(message) { } }
    public class ModificationOutsideTransactionException : InvalidOperationException { public ModificationOutsideTransactionException(string message) : base(message) { } }
    public class ArgumentException : ApplicationException { public ArgumentException(string message) : base(message) { } }
    public class FileNotFoundException : ApplicationException { public FileNotFoundException(string message) : base(message) { } }
}

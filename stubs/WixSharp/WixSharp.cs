/*
 * Stand-in for the WixSharp bundle-builder library, which is not served on NuGet. It holds only the
 * types and members that OneJalnerioAppInstaller's Program.cs calls. The real library turns the bundle into WiX
 * source and runs the WiX v3 compiler and linker, which are Windows programs; here Bundle.Build writes
 * that WiX source (the bundle, its variables, the added fragments and the chain in order with each
 * package's commands and conditions) to the output path, where the bundle .exe would go.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace WixSharp
{
    /// <summary>A WiX extension that the bundle source needs: its namespace prefix and namespace.</summary>
    public class WixExtension
    {
        public string Prefix;
        public string Namespace;

        public WixExtension(string prefix, string ns)
        {
            Prefix = prefix;
            Namespace = ns;
        }

        public static WixExtension Util = new WixExtension("util", "http://schemas.microsoft.com/wix/UtilExtension");
    }
}

namespace WixSharp.Bootstrapper
{
    /// <summary>A bundle string variable.</summary>
    public class Variable
    {
        public string Name;
        public string Value;

        public Variable(string name, string value)
        {
            Name = name;
            Value = value;
        }

        internal XElement ToXml(XNamespace wix)
            => new XElement(wix + "Variable", new XAttribute("Name", Name), new XAttribute("Value", Value ?? ""), new XAttribute("Type", "string"));
    }

    public static class Variables
    {
        /// <summary>Parses "Name=Value;Name2=Value2" into string variables.</summary>
        public static Variable[] ToStringVariables(string definition)
            => (definition ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                                 .Select(pair => pair.Split(new[] { '=' }, 2))
                                 .Select(p => new Variable(p[0].Trim(), p.Length > 1 ? p[1].Trim() : ""))
                                 .ToArray();
    }

    /// <summary>A package of the bundle's chain.</summary>
    public abstract class ChainItem
    {
        public string Id;
        public string SourceFile;
        public bool Compressed;
        public bool Permanent;
        public bool Vital = true;

        protected ChainItem(string sourceFile)
        {
            SourceFile = sourceFile;
        }

        /// <summary>Without an explicit Id the package is named after its file, '-' becoming '_'.</summary>
        public string PackageId => !string.IsNullOrEmpty(Id) ? Id : Path.GetFileName(SourceFile.Replace('\\', '/')).Replace('-', '_');

        internal abstract XElement ToXml(XNamespace wix);

        protected XElement Common(XNamespace wix, string element)
            => new XElement(wix + element,
                            new XAttribute("Id", PackageId),
                            new XAttribute("SourceFile", SourceFile),
                            new XAttribute("Compressed", Compressed ? "yes" : "no"),
                            new XAttribute("Permanent", Permanent ? "yes" : "no"),
                            new XAttribute("Vital", Vital ? "yes" : "no"));
    }

    public class ExePackage : ChainItem
    {
        public string InstallCommand;
        public string RepairCommand;
        public string UninstallCommand;
        public string DetectCondition;

        public ExePackage(string sourceFile) : base(sourceFile) { }

        internal override XElement ToXml(XNamespace wix)
        {
            var e = Common(wix, "ExePackage");
            e.Add(new XAttribute("InstallCommand", InstallCommand ?? ""),
                  new XAttribute("RepairCommand", RepairCommand ?? ""),
                  new XAttribute("UninstallCommand", UninstallCommand ?? ""),
                  new XAttribute("DetectCondition", DetectCondition ?? ""));
            return e;
        }
    }

    public class MsiPackage : ChainItem
    {
        /// <summary>Extra attributes as "Name=Value;Name2=Value2".</summary>
        public string AttributesDefinition;
        /// <summary>MSI properties as "NAME=value;NAME2=value2", passed to the package at install.</summary>
        public string MsiProperties;
        public bool DisplayInternalUI;

        public MsiPackage(string sourceFile) : base(sourceFile) { }

        internal override XElement ToXml(XNamespace wix)
        {
            var e = Common(wix, "MsiPackage");
            e.Add(new XAttribute("DisplayInternalUI", DisplayInternalUI ? "yes" : "no"));
            foreach (var attr in Variables.ToStringVariables(AttributesDefinition))
                e.SetAttributeValue(attr.Name, attr.Value);
            foreach (var prop in Variables.ToStringVariables(MsiProperties))
                e.Add(new XElement(wix + "MsiProperty", new XAttribute("Name", prop.Name), new XAttribute("Value", prop.Value)));
            return e;
        }
    }

    /// <summary>The bootstrapper application: a managed assembly, "%this%" being the builder's own.</summary>
    public class ManagedBootstrapperApplication
    {
        public string AppAssembly;

        public ManagedBootstrapperApplication(string appAssembly)
        {
            AppAssembly = appAssembly;
        }

        /// <summary>"%this%" stands for the assembly that builds the bundle.</summary>
        internal string Resolve(System.Reflection.Assembly builder)
            => AppAssembly == "%this%" && builder != null ? Path.GetFileName(builder.Location) : AppAssembly;
    }

    public class Bundle
    {
        public string Name;
        public ChainItem[] Chain;
        public Version Version;
        public Guid UpgradeCode;
        public string Manufacturer;
        public string IconFile;
        public string DisableModify;
        public ManagedBootstrapperApplication Application;
        public Variable[] Variables = new Variable[0];

        readonly List<WixExtension> extensions = new List<WixExtension>();
        readonly List<KeyValuePair<string, XElement>> fragments = new List<KeyValuePair<string, XElement>>();

        public Bundle(string name, params ChainItem[] chain)
        {
            Name = name;
            Chain = chain;
        }

        public void Include(WixExtension extension)
        {
            if (!extensions.Contains(extension))
                extensions.Add(extension);
        }

        /// <summary>Adds an element under the node named by a '/'-separated path from the document root.</summary>
        public void AddWixFragment(string placementPath, XElement content)
        {
            fragments.Add(new KeyValuePair<string, XElement>(placementPath, content));
        }

        /// <summary>The WiX source of the bundle.</summary>
        public XDocument ToXml(System.Reflection.Assembly builder = null)
        {
            XNamespace wix = "http://schemas.microsoft.com/wix/2006/wi";
            var bundle = new XElement(wix + "Bundle",
                                      new XAttribute("Name", Name),
                                      new XAttribute("Version", Version?.ToString() ?? "1.0.0.0"),
                                      new XAttribute("UpgradeCode", UpgradeCode.ToString("B").ToUpperInvariant()),
                                      new XAttribute("Manufacturer", Manufacturer ?? ""));
            if (IconFile != null)
                bundle.Add(new XAttribute("IconSourceFile", IconFile));
            if (DisableModify != null)
                bundle.Add(new XAttribute("DisableModify", DisableModify));
            var root = new XElement(wix + "Wix", bundle);
            foreach (var ext in extensions)
                root.Add(new XAttribute(XNamespace.Xmlns + ext.Prefix, ext.Namespace));

            if (Application != null)
                bundle.Add(new XElement(wix + "BootstrapperApplicationRef",
                                        new XAttribute("Id", "ManagedBootstrapperApplicationHost"),
                                        new XElement(wix + "Payload", new XAttribute("SourceFile", Application.Resolve(builder)))));
            foreach (var v in Variables ?? new Variable[0])
                bundle.Add(v.ToXml(wix));

            foreach (var fragment in fragments)
            {
                XElement parent = root;
                foreach (var name in fragment.Key.Split('/').Skip(1))
                    parent = parent.Element(wix + name) ?? throw new InvalidOperationException("No element at " + fragment.Key);
                parent.Add(new XElement(fragment.Value));
            }

            bundle.Add(new XElement(wix + "Chain", (Chain ?? new ChainItem[0]).Select(item => item.ToXml(wix))));
            return new XDocument(root);
        }

        /// <summary>Writes the bundle's WiX source to the output path and returns that path.</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string Build(string path)
        {
            var full = Path.GetFullPath(path);
            ToXml(System.Reflection.Assembly.GetCallingAssembly()).Save(full);
            Console.WriteLine("Bundle description written to " + full);
            return full;
        }
    }
}

// Stand-in for the Xamarin.Forms XAML build step (what XamlG does), written for this project as a source generator.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Diagnostics;
using Microsoft.CodeAnalysis.Text;

namespace Xamarin.Forms.Build
{
    /// <summary>
    /// For every .xaml (AdditionalFiles) whose x:Class is a partial class of the project, writes the other part:
    /// InitializeComponent() calling Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(Class)), a field for
    /// each x:Name outside DataTemplates (typed by its element, through the xmlns clr-namespace mappings; the root's
    /// field has the class's own type), the base class when the code-behind names none, and the
    /// [assembly: XamlResourceId] that ties the embedded .xaml to the class. Members the code-behind already declares
    /// are not written again.
    /// </summary>
    [Generator(LanguageNames.CSharp)]
    public sealed class XamlGenerator : IIncrementalGenerator
    {
        const string FormsNs = "http://xamarin.com/schemas/2014/forms";
        const string XNs = "http://schemas.microsoft.com/winfx/2009/xaml";
        const string McNs = "http://schemas.openxmlformats.org/markup-compatibility/2006";

        static readonly DiagnosticDescriptor NoClass = new DiagnosticDescriptor("XFG001", "x:Class not found",
            "{0} .xaml file(s) name an x:Class that is not a partial class of this project, so no code is generated for them: {1}", "XamlG", DiagnosticSeverity.Warning, true);
        static readonly DiagnosticDescriptor BadXaml = new DiagnosticDescriptor("XFG002", "Invalid XAML",
            "{0}: {1}", "XamlG", DiagnosticSeverity.Warning, true);

        sealed class XamlInput
        {
            public string Path;
            public string Text;
            public string ResourceId;
            public string RelativePath;
        }

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var files = context.AdditionalTextsProvider
                .Where(f => f.Path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                .Combine(context.AnalyzerConfigOptionsProvider)
                .Select((pair, ct) =>
                {
                    var options = pair.Right.GetOptions(pair.Left);
                    options.TryGetValue("build_metadata.AdditionalFiles.XamlResourceId", out var resourceId);
                    options.TryGetValue("build_metadata.AdditionalFiles.XamlPath", out var relative);
                    return new XamlInput
                    {
                        Path = pair.Left.Path,
                        Text = pair.Left.GetText(ct)?.ToString(),
                        ResourceId = string.IsNullOrEmpty(resourceId) ? null : resourceId,
                        RelativePath = string.IsNullOrEmpty(relative) ? System.IO.Path.GetFileName(pair.Left.Path) : relative,
                    };
                });
            context.RegisterSourceOutput(files.Collect().Combine(context.CompilationProvider), (spc, pair) => Generate(spc, pair.Left, pair.Right));
        }

        static void Generate(SourceProductionContext context, ImmutableArray<XamlInput> files, Compilation compilation)
        {
            var usedHints = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var skipped = new List<string>();
            foreach (var file in files)
            {
                if (file.Text == null) continue;
                XDocument doc;
                try { doc = XDocument.Parse(file.Text, LoadOptions.SetLineInfo); }
                catch (XmlException e)
                {
                    context.ReportDiagnostic(Diagnostic.Create(BadXaml, Location.None, file.RelativePath, e.Message));
                    continue;
                }
                var root = doc.Root;
                var className = root?.Attribute(XName.Get("Class", XNs))?.Value?.Trim();
                if (string.IsNullOrEmpty(className)) continue;
                var cls = compilation.GetTypeByMetadataName(className);
                bool isPartialHere = cls != null && cls.DeclaringSyntaxReferences.Any(r =>
                    r.GetSyntax() is Microsoft.CodeAnalysis.CSharp.Syntax.ClassDeclarationSyntax c
                    && c.Modifiers.Any(m => m.Text == "partial"));
                if (!isPartialHere)
                {
                    skipped.Add(className);
                    continue;
                }
                var source = Write(file, root, cls, compilation);
                var hint = className;
                for (int i = 2; !usedHints.Add(hint); i++) hint = className + i;
                context.AddSource(hint + ".xaml.g.cs", SourceText.From(source, Encoding.UTF8));
            }
            if (skipped.Count > 0)
                context.ReportDiagnostic(Diagnostic.Create(NoClass, Location.None, skipped.Count, string.Join(", ", skipped)));
        }

        static string Write(XamlInput file, XElement root, INamedTypeSymbol cls, Compilation compilation)
        {
            var resolver = new Resolver(compilation);
            var existing = new HashSet<string>(cls.GetMembers().Select(m => m.Name));
            var ignorable = Ignorable(root);
            var fields = new List<KeyValuePair<string, string>>();
            var clsName = cls.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat);

            var rootName = root.Attribute(XName.Get("Name", XNs))?.Value;
            if (rootName != null) fields.Add(new KeyValuePair<string, string>(rootName, clsName));
            CollectNames(root, ignorable, resolver, fields);

            string baseClause = "";
            if (cls.BaseType == null || cls.BaseType.SpecialType == SpecialType.System_Object)
            {
                var baseType = resolver.Resolve(root);
                if (baseType != null) baseClause = " : " + baseType;
            }

            var sb = new StringBuilder();
            sb.AppendLine("// <auto-generated/> by the XAML step of the Xamarin.Forms stand-in, from " + file.RelativePath);
            sb.AppendLine("#pragma warning disable");
            if (file.ResourceId != null)
                sb.AppendLine($"[assembly: global::Xamarin.Forms.Xaml.XamlResourceIdAttribute({Literal(file.ResourceId)}, {Literal(file.RelativePath)}, typeof({clsName}))]");
            var ns = cls.ContainingNamespace;
            bool hasNs = ns != null && !ns.IsGlobalNamespace;
            if (hasNs) sb.AppendLine("namespace " + ns.ToDisplayString() + "\n{");
            sb.AppendLine($"    partial class {cls.Name}{baseClause}");
            sb.AppendLine("    {");
            var written = new HashSet<string>();
            foreach (var field in fields)
            {
                if (existing.Contains(field.Key) || !written.Add(field.Key) || !IsIdentifier(field.Key)) continue;
                sb.AppendLine("        [global::System.CodeDom.Compiler.GeneratedCode(\"Xamarin.Forms.Build.XamlGenerator\", \"1.0\")]");
                sb.AppendLine($"        private {field.Value} {field.Key};");
            }
            bool hasInit = cls.GetMembers("InitializeComponent").OfType<IMethodSymbol>().Any(m => m.Parameters.Length == 0);
            if (!hasInit)
            {
                sb.AppendLine("        [global::System.CodeDom.Compiler.GeneratedCode(\"Xamarin.Forms.Build.XamlGenerator\", \"1.0\")]");
                sb.AppendLine("        private void InitializeComponent()");
                sb.AppendLine("        {");
                sb.AppendLine($"            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof({clsName}));");
                sb.AppendLine("        }");
            }
            sb.AppendLine("    }");
            if (hasNs) sb.AppendLine("}");
            return sb.ToString();
        }

        static HashSet<string> Ignorable(XElement root)
        {
            var set = new HashSet<string> { McNs };
            var value = root.Attribute(XName.Get("Ignorable", McNs))?.Value;
            if (value != null)
                foreach (var prefix in value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var ns = root.GetNamespaceOfPrefix(prefix);
                    if (ns != null) set.Add(ns.NamespaceName);
                }
            return set;
        }

        /// <summary>x:Names of the root's name scope: everything but what lies inside a DataTemplate.</summary>
        static void CollectNames(XElement element, HashSet<string> ignorable, Resolver resolver, List<KeyValuePair<string, string>> fields)
        {
            foreach (var child in element.Elements())
            {
                if (ignorable.Contains(child.Name.NamespaceName)) continue;
                if (child.Name.NamespaceName == FormsNs && child.Name.LocalName == "DataTemplate") continue;
                bool isPropertyElement = child.Name.LocalName.Contains(".");
                if (!isPropertyElement)
                {
                    var name = child.Attribute(XName.Get("Name", XNs))?.Value;
                    if (name != null) fields.Add(new KeyValuePair<string, string>(name, resolver.Resolve(child) ?? "global::System.Object"));
                }
                CollectNames(child, ignorable, resolver, fields);
            }
        }

        static bool IsIdentifier(string name)
            => name.Length > 0 && (char.IsLetter(name[0]) || name[0] == '_') && name.All(c => char.IsLetterOrDigit(c) || c == '_');

        static string Literal(string s) => "@\"" + s.Replace("\"", "\"\"") + "\"";

        /// <summary>XAML element names to C# type names.</summary>
        sealed class Resolver
        {
            readonly Compilation compilation;
            Dictionary<string, List<INamedTypeSymbol>> bySimpleName;

            public Resolver(Compilation compilation) { this.compilation = compilation; }

            public string Resolve(XElement element)
            {
                var symbol = ResolveSymbol(element.Name, element.Attribute(XName.Get("TypeArguments", XNs))?.Value, element);
                if (symbol != null) return symbol.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat);
                // not found: name it as Xamarin.Forms' own build would, so the compiler reports it
                var ns = ClrNamespace(element.Name.NamespaceName);
                return ns == null ? null : "global::" + ns + "." + element.Name.LocalName;
            }

            INamedTypeSymbol ResolveSymbol(XName name, string typeArguments, XElement context)
            {
                var args = new List<INamedTypeSymbol>();
                if (!string.IsNullOrEmpty(typeArguments))
                {
                    foreach (var raw in typeArguments.Split(','))
                    {
                        var a = raw.Trim();
                        int colon = a.IndexOf(':');
                        var ns = colon < 0 ? context.GetDefaultNamespace() : context.GetNamespaceOfPrefix(a.Substring(0, colon));
                        var arg = ns == null ? null : ResolveSymbol(ns + a.Substring(colon + 1), null, context);
                        if (arg == null) return null;
                        args.Add(arg);
                    }
                }
                var metadataName = args.Count > 0 ? name.LocalName + "`" + args.Count : name.LocalName;
                INamedTypeSymbol type = null;
                if (name.NamespaceName == FormsNs) type = compilation.GetTypeByMetadataName("Xamarin.Forms." + metadataName);
                else
                {
                    var ns = ClrNamespace(name.NamespaceName);
                    if (ns == null) return null;
                    type = compilation.GetTypeByMetadataName(ns + "." + metadataName) ?? BySimpleName(metadataName);
                }
                if (type == null) return null;
                return args.Count > 0 ? type.Construct(args.ToArray<ITypeSymbol>()) : type;
            }

            /// <summary>The xmlns may name the wrong namespace: take the one type of that name if there is just one.</summary>
            INamedTypeSymbol BySimpleName(string metadataName)
            {
                if (bySimpleName == null)
                {
                    bySimpleName = new Dictionary<string, List<INamedTypeSymbol>>();
                    Collect(compilation.GlobalNamespace);
                }
                return bySimpleName.TryGetValue(metadataName, out var list) && list.Count == 1 ? list[0] : null;
            }

            void Collect(INamespaceSymbol ns)
            {
                foreach (var member in ns.GetMembers())
                {
                    if (member is INamespaceSymbol child) { Collect(child); continue; }
                    if (!(member is INamedTypeSymbol type)) continue;
                    bool visible = type.DeclaredAccessibility == Accessibility.Public
                        || SymbolEqualityComparer.Default.Equals(type.ContainingAssembly, compilation.Assembly);
                    if (!visible) continue;
                    if (!bySimpleName.TryGetValue(type.MetadataName, out var list)) bySimpleName[type.MetadataName] = list = new List<INamedTypeSymbol>();
                    list.Add(type);
                }
            }

            static string ClrNamespace(string xmlns)
            {
                string rest;
                if (xmlns.StartsWith("clr-namespace:")) rest = xmlns.Substring("clr-namespace:".Length);
                else if (xmlns.StartsWith("using:")) rest = xmlns.Substring("using:".Length);
                else return xmlns == FormsNs ? "Xamarin.Forms" : null;
                var first = rest.Split(';')[0].Trim();
                return first.Length == 0 ? null : first;
            }
        }
    }
}

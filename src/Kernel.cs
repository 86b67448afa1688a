/*
 * Serves localized strings, ribbon labels, URLs and build metadata to COM callers from JSON
 * resources embedded in the assembly. The static fields load each resource once, on first use of
 * the class, and the public methods only read them. GetText and GetRibbonText share Lookup, which
 * falls back from the requested language to EN, then DE, then an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Web.Script.Serialization;
using System.Runtime.InteropServices;

namespace DocNavi
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach this object only through IKernel.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("DocNavi.Kernel")]
    [Guid("2E6E9D8C-8B71-4F6E-B71B-79C9622C31B0")]
    [ComVisible(true)]
    public sealed class Kernel : IKernel
    {
        /// <summary>
        /// Outer keys are ids matched case-insensitively; each value maps a language code to its
        /// string.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> Texts = LoadTable("DocNavi.Resources.texts.json");
        private static readonly Dictionary<string, Dictionary<string, string>> Ribbon = LoadTable("DocNavi.Resources.ribbon.json");
        private static readonly Dictionary<string, string> WebConfig = LoadStrings("DocNavi.Resources.webconfig.json");
        /// <summary>
        /// Declared after Texts and Ribbon because static initializers run in textual order and
        /// LoadBuildInfo reads their counts when buildinfo.json is absent.
        /// </summary>
        private static readonly BuildInfo Info = LoadBuildInfo();

        public string GetText(string id, string language)
        {
            return Lookup(Texts, id, language);
        }

        public string GetRibbonText(string keyFull, string language)
        {
            return Lookup(Ribbon, keyFull, language);
        }

        /// <summary>
        /// An id can exist here while GetText still returns an empty string, if all its language
        /// values are empty.
        /// </summary>
        public bool HasText(string id)
        {
            return !string.IsNullOrEmpty(id) && Texts.ContainsKey(id);
        }

        public bool HasRibbonText(string keyFull)
        {
            return !string.IsNullOrEmpty(keyFull) && Ribbon.ContainsKey(keyFull);
        }

        public string GetVersion()
        {
            return Info.Version ?? "1.0.0";
        }

        public string GetUrl(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return "";
            string key = name.Trim();
            // Strips a trailing URL suffix in any case, so HelpURL, helpurl and Help all look up
            // the key Help.
            if (key.EndsWith("URL", StringComparison.OrdinalIgnoreCase)) key = key.Substring(0, key.Length - 3);

            string value;
            if (!WebConfig.TryGetValue(key, out value)) return "";
            return value;
        }

        public string GetInfo()
        {
            string langs = Info.Languages == null ? "" : string.Join(",", Info.Languages);
            // The Texts and Ribbon lines show counts from buildinfo.json, while WebConfig shows
            // the live entry count.
            return "DocNaviKernel" + Environment.NewLine +
                   "Version: " + (Info.Version ?? "1.0.0") + Environment.NewLine +
                   "Build: " + Info.BuildDate + Environment.NewLine +
                   "Texts: " + Info.Texts + Environment.NewLine +
                   "Ribbon: " + Info.Ribbon + Environment.NewLine +
                   "Languages: " + langs + Environment.NewLine +
                   "WebConfig: embedded (" + WebConfig.Count + ")";
        }

        private static string Lookup(Dictionary<string, Dictionary<string, string>> table, string key, string language)
        {
            // Blank keys return an empty string; other keys are trimmed and matched
            // case-insensitively.
            if (string.IsNullOrWhiteSpace(key)) return "";
            Dictionary<string, string> entry;
            if (!table.TryGetValue(key.Trim(), out entry)) return "";

            // A null language means EN, and " de" becomes DE.
            string lang = (language ?? "EN").Trim().ToUpperInvariant();
            string value;

            // Each step skips missing and empty values. Example: language fr on an entry with only
            // EN=Save and DE=Speichern gives Save; if EN were empty, Speichern.
            if (entry.TryGetValue(lang, out value) && !string.IsNullOrEmpty(value)) return value;
            if (entry.TryGetValue("EN", out value)  && !string.IsNullOrEmpty(value)) return value;
            if (entry.TryGetValue("DE", out value)  && !string.IsNullOrEmpty(value)) return value;

            return "";
        }

        private static Dictionary<string, Dictionary<string, string>> LoadTable(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            using (Stream s = asm.GetManifestResourceStream(resourceName))
            {
                // A missing resource yields an empty table, so every lookup on it returns an empty
                // string.
                if (s == null) return new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
                using (StreamReader r = new StreamReader(s))
                {
                    // MaxJsonLength is raised so a large table does not exceed the serializer's
                    // default limit and throw.
                    JavaScriptSerializer ser = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
                    var obj = ser.Deserialize<Dictionary<string, Dictionary<string, string>>>(r.ReadToEnd());
                    // Copying gives the outer keys the OrdinalIgnoreCase comparer.
                    return obj == null
                        ? new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase)
                        : new Dictionary<string, Dictionary<string, string>>(obj, StringComparer.OrdinalIgnoreCase);
                }
            }
        }

        private static Dictionary<string, string> LoadStrings(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            using (Stream s = asm.GetManifestResourceStream(resourceName))
            {
                if (s == null) return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                using (StreamReader r = new StreamReader(s))
                {
                    var ser = new JavaScriptSerializer();
                    var obj = ser.Deserialize<Dictionary<string, string>>(r.ReadToEnd());
                    return obj == null
                        ? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                        : new Dictionary<string, string>(obj, StringComparer.OrdinalIgnoreCase);
                }
            }
        }

        private static BuildInfo LoadBuildInfo()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            using (Stream s = asm.GetManifestResourceStream("DocNavi.Resources.buildinfo.json"))
            {
                if (s == null)
                {
                    // Without the resource, the counts come from the loaded tables and BuildDate
                    // and Languages stay null.
                    return new BuildInfo { Version = "1.0.0", Texts = Texts.Count, Ribbon = Ribbon.Count };
                }
                using (StreamReader r = new StreamReader(s))
                {
                    var ser = new JavaScriptSerializer();
                    // A JSON null gives null strings and zero counts, which GetVersion and GetInfo
                    // tolerate.
                    return ser.Deserialize<BuildInfo>(r.ReadToEnd()) ?? new BuildInfo();
                }
            }
        }

        private sealed class BuildInfo
        {
            public string Product { get; set; }
            public string Version { get; set; }
            public string BuildDate { get; set; }
            public int Texts { get; set; }
            public int Ribbon { get; set; }
            public string[] Languages { get; set; }
        }
    }
}

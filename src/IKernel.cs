/*
 * Declares the dual COM interface through which callers fetch localized texts, ribbon labels,
 * configured URLs, version and build information from the kernel.
 */
using System;
using System.Runtime.InteropServices;

namespace DocNavi
{
    [ComVisible(true)]
    [Guid("6E03DBD5-6D87-49E2-92E8-4BCE9E8E01D1")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IKernel
    {
        string GetText(string id, string language);
        string GetRibbonText(string keyFull, string language);
        bool HasText(string id);
        bool HasRibbonText(string keyFull);
        string GetVersion();
        string GetInfo();
        string GetUrl(string name);
    }
}

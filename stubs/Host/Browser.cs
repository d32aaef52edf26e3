// Stand-in for the default web browser: it keeps the addresses the package asks it to open.
using System.Collections.Generic;

namespace V3sHost
{
    public class Browser
    {
        public readonly List<string> Opened = new List<string>();

        public void Open(string url) => Opened.Add(url);
    }
}

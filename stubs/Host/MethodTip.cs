// Stand-in for the editor's parameter information window (the method tip): the text it shows for
// the language service's method data, asking the data for each part as the window does, with the
// current parameter marked. Mono cannot hand the package the window itself (see
// V3sSource.CreateMethodData), so the text is read from the data the window would be given.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.TextManager.Interop;

namespace V3sHost
{
    public static class MethodTip
    {
        /// <summary>
        /// "overload i of n: prefix name(parameters) postfix", the current parameter in [brackets].
        /// </summary>
        public static string Text(IVsMethodData data)
        {
            int method = data.GetCurMethod(), current = data.GetCurrentParameter(method);
            Func<MethodTextType, string> part = type => Bstr(data.GetMethodText(method, type));
            var parameters = Enumerable.Range(0, data.GetParameterCount(method)).Select(i =>
            {
                string p = Bstr(data.GetParameterText(method, i, ParameterTextType.PTT_DECLARATION));
                return i == current ? "[" + p + "]" : p;
            });
            return "overload " + (method + 1) + " of " + data.GetOverloadCount() + ": " +
                part(MethodTextType.MTT_TYPEPREFIX) + part(MethodTextType.MTT_NAME) + part(MethodTextType.MTT_OPENBRACKET) +
                string.Join(part(MethodTextType.MTT_DELIMITER), parameters) + part(MethodTextType.MTT_CLOSEBRACKET) + part(MethodTextType.MTT_TYPEPOSTFIX);
        }

        private static string Bstr(IntPtr text)
        {
            if (text == IntPtr.Zero)
                return "";
            string s = Marshal.PtrToStringBSTR(text);
            Marshal.FreeBSTR(text);
            return s;
        }
    }
}

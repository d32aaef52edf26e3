// Stand-in for WPF's PresentationFramework, which Mono lacks: only what the Visual Studio shell
// assemblies and the package's types touch when they load, so that code mentioning the WPF
// application or a WPF window can run.
using System;
using System.Windows.Threading;

namespace System.Windows
{
    /// <summary>
    /// There is no WPF application on Mono.
    /// </summary>
    public class Application : DispatcherObject
    {
        public static Application Current => null;
        public Window MainWindow { get; set; }
        public WindowCollection Windows => new WindowCollection();
    }

    /// <summary>
    /// The windows of the WPF application: none here.
    /// </summary>
    public sealed class WindowCollection : Collections.ICollection
    {
        public int Count => 0;
        public bool IsSynchronized => false;
        public object SyncRoot => this;
        public void CopyTo(Array array, int index) { }
        public Collections.IEnumerator GetEnumerator() => new Window[0].GetEnumerator();
    }

    /// <summary>
    /// A WPF window. It is never shown here; it only lets types holding one load.
    /// </summary>
    public class Window : UIElement
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public void Close() { }
    }

    public enum MessageBoxImage
    {
        None = 0,
        Hand = 16,
        Stop = 16,
        Error = 16,
        Question = 32,
        Exclamation = 48,
        Warning = 48,
        Asterisk = 64,
        Information = 64
    }

    public enum ResourceDictionaryLocation
    {
        None = 0,
        SourceAssembly = 1,
        ExternalAssembly = 2
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ThemeInfoAttribute : Attribute
    {
        public ThemeInfoAttribute(ResourceDictionaryLocation themeDictionaryLocation, ResourceDictionaryLocation genericDictionaryLocation)
        {
            ThemeDictionaryLocation = themeDictionaryLocation;
            GenericDictionaryLocation = genericDictionaryLocation;
        }

        public ResourceDictionaryLocation ThemeDictionaryLocation { get; }
        public ResourceDictionaryLocation GenericDictionaryLocation { get; }
    }
}

namespace System.Windows.Interop
{
    /// <summary>
    /// The native handle of a WPF window; no WPF window has one here.
    /// </summary>
    public class WindowInteropHelper
    {
        public WindowInteropHelper(Window window) { }
        public IntPtr Handle => IntPtr.Zero;
    }
}

namespace System.Windows.Controls
{
    public class StackPanel : UIElement
    {
    }
}

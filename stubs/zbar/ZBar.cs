// Stand-in for ZBar's Java classes (net.sourceforge.zbar: ImageScanner, Image, SymbolSet, Symbol)
// and their JNI library: only the members the binding calls, doing the work through Debian's
// libzbar0 (libzbar.so.0). The host registers these classes with the JNI stand-in.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Android.Runtime;

namespace ZBar
{
    static class Native
    {
        const string Lib = "libzbar.so.0";
        [DllImport(Lib)] public static extern IntPtr zbar_image_scanner_create();
        [DllImport(Lib)] public static extern void zbar_image_scanner_destroy(IntPtr scanner);
        [DllImport(Lib)] public static extern int zbar_image_scanner_set_config(IntPtr scanner, int symbology, int config, int value);
        [DllImport(Lib)] public static extern void zbar_image_scanner_enable_cache(IntPtr scanner, int enable);
        [DllImport(Lib)] public static extern IntPtr zbar_image_scanner_get_results(IntPtr scanner);
        [DllImport(Lib)] public static extern int zbar_scan_image(IntPtr scanner, IntPtr image);
        [DllImport(Lib)] public static extern int zbar_parse_config(string config, out int symbology, out int cfg, out int value);
        [DllImport(Lib)] public static extern IntPtr zbar_image_create();
        [DllImport(Lib)] public static extern void zbar_image_destroy(IntPtr image);
        [DllImport(Lib)] public static extern void zbar_image_set_format(IntPtr image, nuint fourcc);
        [DllImport(Lib)] public static extern void zbar_image_set_size(IntPtr image, uint width, uint height);
        [DllImport(Lib)] public static extern void zbar_image_set_data(IntPtr image, IntPtr data, nuint length, IntPtr cleanup);
        [DllImport(Lib)] public static extern IntPtr zbar_symbol_set_first_symbol(IntPtr symbols);
        [DllImport(Lib)] public static extern IntPtr zbar_symbol_next(IntPtr symbol);
        [DllImport(Lib)] public static extern IntPtr zbar_symbol_get_data(IntPtr symbol);
        [DllImport(Lib)] public static extern uint zbar_symbol_get_data_length(IntPtr symbol);
    }

    [Register("net/sourceforge/zbar/ImageScanner")]
    public class ImageScanner
    {
        IntPtr scanner = Native.zbar_image_scanner_create();
        SymbolSet results = new SymbolSet(new List<Symbol>());

        /// <summary>
        /// The return value of zbar_image_scanner_set_config is dropped here, so a symbology or
        /// setting that the library rejects passes silently in this stub, unlike ZBar's Java
        /// ImageScanner.setConfig, which throws IllegalArgumentException for it, as parseConfig
        /// below does for a string it cannot parse.
        /// </summary>
        public void setConfig(int symbology, int config, int value) => Native.zbar_image_scanner_set_config(scanner, symbology, config, value);

        public void parseConfig(string config)
        {
            if (Native.zbar_parse_config(config, out var symbology, out var cfg, out var value) != 0)
                throw new Java.Lang.IllegalArgumentException("unknown configuration: " + config);
            setConfig(symbology, cfg, value);
        }

        public void enableCache(bool enable) => Native.zbar_image_scanner_enable_cache(scanner, enable ? 1 : 0);

        /// <summary>Scans an image; the number of symbols found, 0 for none.</summary>
        public int scanImage(Image image)
        {
            int found = Native.zbar_scan_image(scanner, image.Native);
            var symbols = new List<Symbol>();
            for (var s = Native.zbar_symbol_set_first_symbol(Native.zbar_image_scanner_get_results(scanner)); s != IntPtr.Zero; s = Native.zbar_symbol_next(s))
                symbols.Add(new Symbol(Marshal.PtrToStringUTF8(Native.zbar_symbol_get_data(s), (int)Native.zbar_symbol_get_data_length(s))));
            results = new SymbolSet(symbols);
            GC.KeepAlive(image);
            return found;
        }

        public SymbolSet getResults() => results;

        public void destroy()
        {
            if (scanner != IntPtr.Zero)
                Native.zbar_image_scanner_destroy(scanner);
            scanner = IntPtr.Zero;
        }
    }

    [Register("net/sourceforge/zbar/Image")]
    public class Image
    {
        internal readonly IntPtr Native = ZBar.Native.zbar_image_create();
        IntPtr data;

        /// <summary>An image of a size, in a format named by its fourcc, such as "Y800".</summary>
        public Image(int width, int height, string format)
        {
            ZBar.Native.zbar_image_set_size(Native, (uint)width, (uint)height);
            ZBar.Native.zbar_image_set_format(Native, (nuint)(format[0] | format[1] << 8 | format[2] << 16 | format[3] << 24));
        }

        public void setData(byte[] bytes)
        {
            var copy = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, copy, bytes.Length);
            ZBar.Native.zbar_image_set_data(Native, copy, (nuint)bytes.Length, IntPtr.Zero);
            if (data != IntPtr.Zero) Marshal.FreeHGlobal(data);
            data = copy;
        }

        ~Image()
        {
            ZBar.Native.zbar_image_destroy(Native);
            if (data != IntPtr.Zero) Marshal.FreeHGlobal(data);
        }
    }

    [Register("net/sourceforge/zbar/SymbolSet")]
    public class SymbolSet
    {
        readonly List<Symbol> symbols;
        internal SymbolSet(List<Symbol> symbols) { this.symbols = symbols; }
        public object[] toArray() => symbols.ToArray();
    }

    [Register("net/sourceforge/zbar/Symbol")]
    public class Symbol
    {
        readonly string data;
        internal Symbol(string data) { this.data = data; }

        [Register("getData", "()Ljava/lang/String;", "")]
        public string getData() => data;

        public override string ToString() => data;
    }
}

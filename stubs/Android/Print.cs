// Stand-in for Mono.Android (part of the RestaurantBiz device stand-in): printing. PrintManager runs the app's
// PrintDocumentAdapter into a new file in DATA/prints; a PDF page is the plain text drawn on its canvas.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Pdf;
using Android.OS;
using Android.Runtime;

namespace Android.Print
{
    public class PrintManager : Java.Lang.Object
    {
        internal PrintManager() { }

        /// <summary>As the print service does: on the main thread, OnLayout, then OnWrite into a new file.</summary>
        public PrintJob Print(string printJobName, PrintDocumentAdapter documentAdapter, PrintAttributes attributes)
        {
            // No print dialog appears in this stub. The job lays out once and writes once, on the
            // main queue, with the fixed A4 attributes. Android lets the user pick a printer and
            // may call OnLayout again.
            Ui.Post(() =>
            {
                attributes = attributes ?? new PrintAttributes();
                var signal = new CancellationSignal();
                var layout = new PrintDocumentAdapter.LayoutResultCallback();
                documentAdapter.OnLayout(null, attributes, signal, layout, new Bundle());
                string file = null;
                var write = new PrintDocumentAdapter.WriteResultCallback();
                if (layout.Error == null)
                {
                    file = Ui.NewFile("prints", printJobName ?? "print", ".txt");
                    documentAdapter.OnWrite(new[] { PageRange.AllPages }, new ParcelFileDescriptor(file), signal, write);
                }
                var error = layout.Error ?? write.Error;
                if (error != null) Ui.Message("printed: " + printJobName + " failed: " + error);
                else Ui.Printed(file, Ui.TextLines(File.ReadAllBytes(file)));
            });
            return new PrintJob();
        }
    }

    public class PrintJob : Java.Lang.Object { internal PrintJob() { } }

    public abstract class PrintDocumentAdapter : Java.Lang.Object
    {
        public abstract void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, CancellationSignal cancellationSignal, LayoutResultCallback callback, Bundle extras);
        public abstract void OnWrite(PageRange[] pages, ParcelFileDescriptor destination, CancellationSignal cancellationSignal, WriteResultCallback callback);

        public class LayoutResultCallback : Java.Lang.Object
        {
            internal string Error = "the adapter did not finish its layout";
            internal LayoutResultCallback() { }
            public virtual void OnLayoutFinished(PrintDocumentInfo info, bool changed) => Error = null;
        }

        public class WriteResultCallback : Java.Lang.Object
        {
            internal string Error = "the adapter did not finish writing";
            internal WriteResultCallback() { }
            public virtual void OnWriteFinished(PageRange[] pages) => Error = null;
        }
    }

    public enum PrintContentType { Document = 0 }

    public sealed class PrintDocumentInfo : Java.Lang.Object
    {
        PrintDocumentInfo() { }

        public sealed class Builder : Java.Lang.Object
        {
            readonly PrintDocumentInfo info = new PrintDocumentInfo();
            /// <summary>
            /// The name, content type and page count are all discarded here, unlike Android, whose
            /// info keeps them.
            /// </summary>
            public Builder(string name) { }
            public Builder SetContentType(PrintContentType type) => this;
            public Builder SetPageCount(int pageCount) => this;
            public PrintDocumentInfo Build() => info;
        }
    }

    public sealed class PageRange : Java.Lang.Object
    {
        public static readonly PageRange AllPages = new PageRange();
        PageRange() { }
    }

    /// <summary>A4 at 300 dpi with no margins.</summary>
    public sealed class PrintAttributes : Java.Lang.Object
    {
        internal PrintAttributes() { }
        public Margins MinMargins { get; } = new Margins(0, 0, 0, 0);
        public Resolution GetResolution() => new Resolution(300, 300);
        public MediaSize GetMediaSize() => MediaSize.IsoA4;

        public sealed class Margins : Java.Lang.Object
        {
            public Margins(int leftMils, int topMils, int rightMils, int bottomMils) { LeftMils = leftMils; TopMils = topMils; RightMils = rightMils; BottomMils = bottomMils; }
            public int LeftMils { get; }
            public int TopMils { get; }
            public int RightMils { get; }
            public int BottomMils { get; }
        }

        public sealed class Resolution : Java.Lang.Object
        {
            public Resolution(int horizontalDpi, int verticalDpi) { HorizontalDpi = horizontalDpi; VerticalDpi = verticalDpi; }
            public int HorizontalDpi { get; }
            public int VerticalDpi { get; }
        }

        public sealed class MediaSize : Java.Lang.Object
        {
            public static readonly MediaSize IsoA4 = new MediaSize(8270, 11690);
            public MediaSize(int widthMils, int heightMils) { WidthMils = widthMils; HeightMils = heightMils; }
            public int WidthMils { get; }
            public int HeightMils { get; }
        }
    }
}

namespace Android.Print.Pdf
{
    public class PrintedPdfDocument : PdfDocument
    {
        readonly int width, height;
        public PrintedPdfDocument(Context context, Android.Print.PrintAttributes attributes)
        {
            var size = attributes.GetMediaSize();
            width = size.WidthMils * 72 / 1000;
            height = size.HeightMils * 72 / 1000;
        }
        public Rect PageContentRect => new Rect(0, 0, width, height);
        public Page StartPage(int pageNumber) => new Page();
    }
}

namespace Android.Graphics.Pdf
{
    /// <summary>Pages of plain text: WriteTo writes the lines drawn on each finished page.</summary>
    public class PdfDocument : Java.Lang.Object
    {
        readonly List<Page> pages = new List<Page>();
        public void FinishPage(Page page) => pages.Add(page);
        public void Close() { }

        /// <summary>
        /// Writes UTF-8 text, one line per drawn string, rather than the PDF file that Android's
        /// PdfDocument produces.
        /// </summary>
        public void WriteTo(Stream output)
        {
            var text = string.Concat(pages.SelectMany(p => p.Canvas.Lines).Select(l => l + "\n"));
            var data = System.Text.Encoding.UTF8.GetBytes(text);
            output.Write(data, 0, data.Length);
        }

        public sealed class Page : Java.Lang.Object
        {
            internal Page() { }
            public Canvas Canvas { get; } = new Canvas();
        }
    }
}

namespace Java.IO
{
    public class FileDescriptor : Java.Lang.Object
    {
        internal readonly string Path;
        internal FileDescriptor(string path) { Path = path; }
    }

    public abstract class OutputStream : Java.Lang.Object
    {
        public abstract void Write(byte[] buffer, int offset, int count);
        public virtual void Flush() { }
    }

    /// <summary>Writes straight through to the file, as an unbuffered FileOutputStream does.</summary>
    public class FileOutputStream : OutputStream
    {
        readonly string path;
        public FileOutputStream(FileDescriptor fdObj) { path = fdObj.Path; }
        public override void Write(byte[] buffer, int offset, int count)
        {
            using var f = new FileStream(path, FileMode.Append, FileAccess.Write);
            f.Write(buffer, offset, count);
        }
    }
}

// Stand-in for Mono.Android's Android.Graphics (and .Drawables), Android.Media's ExifInterface
// and Android.Renderscripts, on SkiaSharp: decode, encode, crop, scale, rotate, rounded corners,
// blur and the JPEG orientation tag.
using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Device;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        readonly uint argb;

        Color(uint argb) { this.argb = argb; }

        public static Color Black { get { return new Color(0xFF000000); } }
        public static Color Gray { get { return new Color(0xFF888888); } }
        public static Color Blue { get { return new Color(0xFF0000FF); } }
        public static Color White { get { return new Color(0xFFFFFFFF); } }
        public static Color Transparent { get { return new Color(0); } }

        public static Color Argb(int alpha, int red, int green, int blue) { return new Color((uint)(alpha << 24 | red << 16 | green << 8 | blue)); }

        public static Color ParseColor(string colorString)
        {
            var v = Convert.ToUInt32(colorString.TrimStart('#'), 16);
            return new Color(colorString.Length == 7 ? v | 0xFF000000 : v);
        }

        public static implicit operator int(Color color) { return (int)color.argb; }

        internal SKColor Sk { get { return new SKColor(argb); } }

        public override string ToString() { return "#" + argb.ToString("X8"); }
    }

    public class Point : Java.Lang.Object
    {
        public int X { get; set; }
        public int Y { get; set; }
    }

    public class Rect : Java.Lang.Object
    {
        internal readonly SKRect Sk;

        public Rect(int left, int top, int right, int bottom) { Sk = new SKRect(left, top, right, bottom); }
    }

    public class RectF : Java.Lang.Object
    {
        internal readonly SKRect Sk;

        public RectF(Rect r) { Sk = r.Sk; }
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Sk = SKMatrix.Identity;

        public bool PreRotate(float degrees) { Sk = Sk.PreConcat(SKMatrix.CreateRotationDegrees(degrees)); return true; }

        public bool PostRotate(float degrees) { Sk = Sk.PostConcat(SKMatrix.CreateRotationDegrees(degrees)); return true; }
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1
    }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface CreateFromAsset(AssetManager mgr, string path) { return new Typeface(); }
    }

    public class Xfermode : Java.Lang.Object
    {
        internal SKBlendMode Mode = SKBlendMode.SrcOver;
    }

    public static class PorterDuff
    {
        public sealed class Mode : Java.Lang.Object
        {
            internal readonly SKBlendMode Sk;

            Mode(SKBlendMode sk) { Sk = sk; }

            public static Mode SrcIn { get; } = new Mode(SKBlendMode.SrcIn);
        }
    }

    public class PorterDuffXfermode : Xfermode
    {
        public PorterDuffXfermode(PorterDuff.Mode mode) { Mode = mode.Sk; }
    }

    public class Paint : Java.Lang.Object
    {
        internal readonly SKPaint Sk = new SKPaint();

        public bool AntiAlias { get { return Sk.IsAntialias; } set { Sk.IsAntialias = value; } }

        public Color Color { set { Sk.Color = value.Sk; } }

        public Xfermode SetXfermode(Xfermode xfermode)
        {
            Sk.BlendMode = xfermode.Mode;
            return xfermode;
        }
    }

    public class Canvas : Java.Lang.Object
    {
        readonly Bitmap bitmap;
        readonly SKCanvas sk;

        public Canvas(Bitmap bitmap)
        {
            this.bitmap = bitmap;
            sk = new SKCanvas(bitmap.Sk);
        }

        public void DrawARGB(int a, int r, int g, int b) { sk.DrawColor(new SKColor((byte)r, (byte)g, (byte)b, (byte)a), SKBlendMode.Src); }

        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { sk.DrawRoundRect(rect.Sk, rx, ry, paint.Sk); sk.Flush(); }

        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint)
        {
            using (var image = SKImage.FromBitmap(bitmap.Sk)) sk.DrawImage(image, src.Sk, dst.Sk, new SKSamplingOptions(SKFilterMode.Linear), paint.Sk);
            sk.Flush();
            this.bitmap.Source = this.bitmap.Source ?? bitmap.Source;
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        internal readonly SKBitmap Sk;

        /// <summary>
        /// The file or resource the pixels came from, which the device's screen names.
        /// </summary>
        internal string Source;

        internal Bitmap(SKBitmap sk, string source)
        {
            Sk = sk;
            Source = source;
        }

        public int Width { get { return Sk.Width; } }

        public int Height { get { return Sk.Height; } }

        public int ByteCount { get { return Sk.ByteCount; } }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var image = SKImage.FromBitmap(Sk))
            using (var data = image.Encode(format.Sk, quality))
                data.SaveTo(stream);
            return true;
        }

        public void Recycle() { }

        public static Bitmap CreateBitmap(int width, int height, Config config) { return new Bitmap(new SKBitmap(width, height), null); }

        public static Bitmap CreateBitmap(Bitmap src) { return new Bitmap(src.Sk.Copy(), src.Source); }

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height) { return CreateBitmap(source, x, y, width, height, null, false); }

        /// <summary>
        /// The part of source at x, y, transformed by m; the part must lie within source.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            if (x < 0 || y < 0) throw new Java.Lang.IllegalArgumentException("x and y must be >= 0");
            if (width <= 0 || height <= 0) throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            if (x + width > source.Width) throw new Java.Lang.IllegalArgumentException("x + width must be <= bitmap.width()");
            if (y + height > source.Height) throw new Java.Lang.IllegalArgumentException("y + height must be <= bitmap.height()");
            var matrix = m == null ? SKMatrix.Identity : m.Sk;
            var bounds = matrix.MapRect(new SKRect(0, 0, width, height));
            var result = new SKBitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height));
            using (var canvas = new SKCanvas(result))
            using (var image = SKImage.FromBitmap(source.Sk))
            {
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.Concat(matrix);
                canvas.DrawImage(image, new SKRect(x, y, x + width, y + height), new SKRect(0, 0, width, height), new SKSamplingOptions(SKFilterMode.Linear));
            }
            return new Bitmap(result, source.Source);
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            return new Bitmap(src.Sk.Resize(new SKImageInfo(dstWidth, dstHeight), new SKSamplingOptions(SKFilterMode.Linear)), src.Source);
        }

        public sealed class Config : Java.Lang.Object
        {
            Config() { }

            public static Config Argb8888 { get; } = new Config();
            public static Config Rgb565 { get; } = new Config();
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            internal readonly SKEncodedImageFormat Sk;

            CompressFormat(SKEncodedImageFormat sk) { Sk = sk; }

            public static CompressFormat Jpeg { get; } = new CompressFormat(SKEncodedImageFormat.Jpeg);
            public static CompressFormat Png { get; } = new CompressFormat(SKEncodedImageFormat.Png);
        }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeFile(string pathName) { return DecodeFile(pathName, null); }

        /// <summary>
        /// Decodes the file, or only reads its size; a sample size of n keeps every nth pixel
        /// (rounded down to a power of two). A file that is missing or no image gives null.
        /// </summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName)) return null;
            using (var codec = SKCodec.Create(pathName))
            {
                if (codec == null) return null;
                if (opts != null)
                {
                    opts.OutWidth = codec.Info.Width;
                    opts.OutHeight = codec.Info.Height;
                    if (opts.InJustDecodeBounds) return null;
                }
                var bitmap = SKBitmap.Decode(codec);
                int sample = 1;
                while (opts != null && sample * 2 <= opts.InSampleSize) sample *= 2;
                if (sample > 1) bitmap = bitmap.Resize(new SKImageInfo(Math.Max(1, bitmap.Width / sample), Math.Max(1, bitmap.Height / sample)), new SKSamplingOptions(SKFilterMode.Linear));
                return new Bitmap(bitmap, pathName);
            }
        }

        public static Bitmap DecodeResource(Resources res, int id) { return DecodeResource(res, id, null); }

        public static Bitmap DecodeResource(Resources res, int id, Options opts)
        {
            var bitmap = DecodeFile(Phone.Current.DrawablePath(id), opts);
            if (bitmap != null) bitmap.Source = "@drawable/" + Phone.Current.Names[id].Name;
            return bitmap;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public virtual int IntrinsicWidth { get { return -1; } }

        public virtual int IntrinsicHeight { get { return -1; } }

        public static Drawable CreateFromPath(string pathName)
        {
            var bitmap = BitmapFactory.DecodeFile(pathName);
            return bitmap == null ? null : new BitmapDrawable(bitmap);
        }

        internal virtual string Describe() { return GetType().Name; }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }

        public BitmapDrawable(Resources res, Bitmap bitmap) { Bitmap = bitmap; }

        public BitmapDrawable(string filepath) { Bitmap = BitmapFactory.DecodeFile(filepath); }

        public Bitmap Bitmap { get; }

        public override int IntrinsicWidth { get { return Bitmap.Width; } }

        public override int IntrinsicHeight { get { return Bitmap.Height; } }

        internal override string Describe() { return (Bitmap.Source == null ? "bitmap" : System.IO.Path.GetFileName(Bitmap.Source)) + " " + Bitmap.Width + "x" + Bitmap.Height; }
    }

    public class ColorDrawable : Drawable
    {
        readonly Color color;

        public ColorDrawable(Color color) { this.color = color; }

        internal override string Describe() { return color.ToString(); }
    }

    public class LayerDrawable : Drawable
    {
        readonly Drawable[] layers;

        public LayerDrawable(Drawable[] layers) { this.layers = layers; }

        public Drawable GetDrawable(int index) { return layers[index]; }

        internal override string Describe() { return string.Join(" + ", layers.Select(l => l.Describe())); }
    }

    public enum ShapeType
    {
        Rectangle = 0,
        Oval = 1
    }

    public enum GradientType
    {
        LinearGradient = 0,
        RadialGradient = 1
    }

    public class GradientDrawable : Drawable
    {
        public void SetShape(ShapeType shape) { }

        public void SetColors(int[] colors) { }

        public void SetGradientType(GradientType gradient) { }

        public void SetGradientRadius(float gradientRadius) { }

        public void SetCornerRadius(float radius) { }
    }

    public class StateListDrawable : Drawable
    {
        public void AddState(int[] stateSet, Drawable drawable) { }
    }
}

namespace Android.Media
{
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        readonly string path;

        public ExifInterface(string filename) { path = filename; }

        /// <summary>
        /// The orientation tag of a JPEG, as its number ("1" upright, "6" turned right...).
        /// </summary>
        public string GetAttribute(string tag)
        {
            using (var codec = SKCodec.Create(path))
                return tag == TagOrientation && codec != null ? ((int)codec.EncodedOrigin).ToString() : null;
        }
    }
}

namespace Android.Renderscripts
{
    public class RenderScript : Java.Lang.Object
    {
        public static RenderScript Create(Context ctx) { return new RenderScript(); }

        public void Destroy() { }
    }

    public enum AllocationUsage
    {
        Script = 1
    }

    public class Type : Java.Lang.Object
    {
        internal int Width;
        internal int Height;
    }

    public class Element : Java.Lang.Object
    {
        public static Element U8_4(RenderScript rs) { return new Element(); }
    }

    public class Allocation : Java.Lang.Object
    {
        internal SKBitmap Pixels;

        public Type Type { get { return new Type { Width = Pixels.Width, Height = Pixels.Height }; } }

        public static Allocation CreateFromBitmap(RenderScript rs, Android.Graphics.Bitmap b, MipmapControl mips, AllocationUsage usage) { return new Allocation { Pixels = b.Sk.Copy() }; }

        public static Allocation CreateTyped(RenderScript rs, Type type) { return new Allocation { Pixels = new SKBitmap(type.Width, type.Height) }; }

        public void CopyTo(Android.Graphics.Bitmap b) { Pixels.CopyTo(b.Sk); }

        public void Destroy() { Pixels.Dispose(); }

        public sealed class MipmapControl : Java.Lang.Object
        {
            MipmapControl() { }

            public static MipmapControl MipmapFull { get; } = new MipmapControl();
        }
    }

    public class ScriptIntrinsicBlur : Java.Lang.Object
    {
        Allocation input;
        float radius = 5;

        public static ScriptIntrinsicBlur Create(RenderScript rs, Element e) { return new ScriptIntrinsicBlur(); }

        public void SetInput(Allocation ain) { input = ain; }

        public void SetRadius(float radius) { this.radius = radius; }

        public void Destroy() { input = null; }

        public void ForEach(Allocation aout)
        {
            using (var canvas = new SKCanvas(aout.Pixels))
            using (var paint = new SKPaint { ImageFilter = SKImageFilter.CreateBlur(radius, radius) })
            using (var image = SKImage.FromBitmap(input.Pixels))
                canvas.DrawImage(image, 0, 0, new SKSamplingOptions(SKFilterMode.Linear), paint);
        }
    }
}

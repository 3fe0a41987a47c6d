// Stand-in for SlimDX.DXGI: descriptions are kept as handed in, the swap chain counts its
// presents.
using System;

namespace SlimDX.DXGI
{
    public enum Format { R8G8B8A8_UNorm, R32G32B32A32_Float, R32_UInt }
    public enum SwapEffect { Discard }
    public enum Usage { RenderTargetOutput }
    public enum PresentFlags { None }
    public enum WindowAssociationFlags { IgnoreAll }

    public struct Rational
    {
        public int Numerator, Denominator;

        public Rational(int numerator, int denominator) { Numerator = numerator; Denominator = denominator; }
    }

    public struct ModeDescription
    {
        public int Width, Height;
        public Rational RefreshRate;
        public Format Format;

        public ModeDescription(int width, int height, Rational refreshRate, Format format)
        {
            Width = width;
            Height = height;
            RefreshRate = refreshRate;
            Format = format;
        }
    }

    public struct SampleDescription
    {
        public int Count, Quality;

        public SampleDescription(int count, int quality) { Count = count; Quality = quality; }
    }

    public struct SwapChainDescription
    {
        public int BufferCount;
        public ModeDescription ModeDescription;
        public bool IsWindowed;
        public IntPtr OutputHandle;
        public SampleDescription SampleDescription;
        public SwapEffect SwapEffect;
        public Usage Usage;
    }

    public class SwapChain : ComObject
    {
        private readonly Factory parent = new Factory();

        internal SwapChain(SwapChainDescription description) { Description = description; }

        public SwapChainDescription Description { get; private set; }
        public int Presented { get; private set; }

        public T GetParent<T>() where T : class
        {
            return parent as T;
        }

        /// <summary>
        /// Present shows nothing in this stub and only counts its calls; in SlimDX it shows the
        /// back buffer.
        /// </summary>
        public void Present(int syncInterval, PresentFlags flags)
        {
            Presented++;
        }
    }

    public class Factory : ComObject
    {
        public IntPtr AssociatedWindow { get; private set; }
        public WindowAssociationFlags Association { get; private set; }

        /// <summary>
        /// This stub only records the handle and flags; in DXGI the call makes the factory stop
        /// handling that window's keys, such as Alt+Enter.
        /// </summary>
        public void SetWindowAssociation(IntPtr handle, WindowAssociationFlags flags)
        {
            AssociatedWindow = handle;
            Association = flags;
        }
    }
}

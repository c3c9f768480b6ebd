/*
 * Owns a block of unmanaged memory from AllocHGlobal and reads and writes marshalled structures in
 * it, refusing any access that would run past its recorded size. OffsetBy returns a view that
 * starts further into the same block and covers only the bytes that remain; the view holds no
 * block of its own. Write returns the bytes it used, so callers can chain writes at growing
 * offsets. Dispose frees the block with FreeHGlobal.
 */
using System;
using System.Runtime.InteropServices;

namespace TelleRen.DeviceCommunication.Webcam.Driver
{
    public class StructurePointer : IDisposable
    {
        /// <summary>
        /// Number of bytes this instance may touch from _pointer; for a view, this is what is left
        /// after the offset.
        /// </summary>
        private readonly int _size;

        private readonly nint _pointer;

        public StructurePointer(int size)
        {
            _size = size;
            _pointer = Alloc();
        }

        private StructurePointer(int size, nint pointer)
        {
            _size = size;
            _pointer = pointer;
        }

        public nint Pointer => _pointer;

        public int Size => _size;

        public uint SizeUInt => (uint)_size;

        public T GetValue<T>()
        {
            // A structure is read only if its marshalled size, not its managed size, fits in the
            // recorded size.
            if (SizeOf<T>() > _size)
                throw new InvalidOperationException("Structure doesnt fit in the allocated memory.");

            return Marshal.PtrToStructure<T>(Pointer);
        }

        public object GetValue(Type type)
        {
            if (SizeOf(type) > _size)
                throw new InvalidOperationException("Structure doesnt fit in the allocated memory.");

            return Marshal.PtrToStructure(Pointer, type);
        }


        public StructurePointer OffsetBy<T>()
        {
            return OffsetBy(SizeOf<T>());
        }

        public StructurePointer OffsetBy(Type type)
        {
            return OffsetBy(SizeOf(type));
        }

        public StructurePointer OffsetBy(int offset)
        {
            // An offset equal to the size is allowed and yields a zero-byte view. Example: size 24
            // and offset 8 give a 16-byte view starting at pointer + 8.
            if (offset > _size)
                throw new InvalidOperationException($"Cannot offset {offset} bytes with {nameof(StructurePointer)} with size of {_size} bytes.");

            var pointer = _pointer + offset;

            return new StructurePointer(_size - offset, pointer);
        }

        public int Write<T>(T value)
        {
            // default here is offset 0.
            return Write(default, value);
        }

        public int Write<T>(int offset, T value)
        {
            var size = Marshal.SizeOf(value);
            // Example: in a 16-byte block, an 8-byte value at offset 12 needs 20 bytes, so the
            // write throws.
            if (size + offset > _size)
                throw new InvalidOperationException($"Cannot write Structure of {size} bytes with {nameof(StructurePointer)} with size of {_size}.");

            Marshal.StructureToPtr(value, Pointer + offset, true);

            return size;
        }

        /// <summary>
        /// Copies all the bytes this view covers, from its start to the end of the block.
        /// </summary>
        public byte[] GetBytes()
        {
            var bytes = new byte[_size];
            Marshal.Copy(_pointer, bytes, 0, _size);
            return bytes;
        }

        public void Dispose()
        {
            Marshal.FreeHGlobal(_pointer);
        }

        public static StructurePointer OfSize<T>()
        {
            return OfSize(SizeOf<T>());
        }

        public static StructurePointer OfSize(int size)
        {
            return new(size);
        }

        /// <summary>
        /// A block of exactly the value's size, holding the value.
        /// </summary>
        public static StructurePointer OfValue<T>(T value)
        {
            var pointer = OfSize<T>();
            pointer.Write(value);
            return pointer;
        }

        private static int SizeOf<T>() => Marshal.SizeOf(typeof(T));

        private static int SizeOf(Type type) => Marshal.SizeOf(type);

        /// <summary>
        /// AllocHGlobal does not zero memory, so bytes never written hold whatever was there
        /// before.
        /// </summary>
        private nint Alloc() => Marshal.AllocHGlobal(_size);
    }
}

using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;

namespace MemoryMap
{
	/// <summary>
	/// One block of shared memory with the simulator side, laid out as a struct. It is a map over a
	/// file named after the block in the temp folder, so that every process on this machine sees
	/// the same memory.
	/// </summary>
	public sealed class SharedBlock
	{
		private readonly string name;
		private readonly Type layout;
		private MemoryMappedFile file;
		private MemoryMappedViewAccessor view;

		public SharedBlock(string name, Type layout)
		{
			this.name = name;
			this.layout = layout;
		}

		public void OpenOrCreate()
		{
			file = MemoryMappedFile.CreateFromFile(Path.Combine(Path.GetTempPath(), name), FileMode.OpenOrCreate, null, Marshal.SizeOf(layout));
		}

		public void Initialize()
		{
			view = file.CreateViewAccessor();
		}

		public object Read()
		{
			byte[] bytes = new byte[Marshal.SizeOf(layout)];
			view.ReadArray(0, bytes, 0, bytes.Length);
			GCHandle pinned = GCHandle.Alloc(bytes, GCHandleType.Pinned);
			try
			{
				return Marshal.PtrToStructure(pinned.AddrOfPinnedObject(), layout);
			}
			finally
			{
				pinned.Free();
			}
		}

		public void Write(object data)
		{
			byte[] bytes = new byte[Marshal.SizeOf(layout)];
			GCHandle pinned = GCHandle.Alloc(bytes, GCHandleType.Pinned);
			try
			{
				Marshal.StructureToPtr(data, pinned.AddrOfPinnedObject(), false);
			}
			finally
			{
				pinned.Free();
			}
			view.WriteArray(0, bytes, 0, bytes.Length);
		}
	}
}

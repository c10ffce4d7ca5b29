namespace MemoryMap
{
	/// <summary>
	/// A block of shared memory as the form reads it: the struct T, nested in the class that names
	/// the block, copied into data.
	/// </summary>
	public abstract class SharedData<T> where T : struct
	{
		public static T data;
		protected static readonly SharedBlock block = new SharedBlock(typeof(T).DeclaringType.Name, typeof(T));

		public static void openOrCreate()
		{
			block.OpenOrCreate();
		}

		// Makes the block ready to read; the data already in it stays.
		public static void initialize()
		{
			block.Initialize();
		}

		public static void read()
		{
			data = (T)block.Read();
		}
	}
}

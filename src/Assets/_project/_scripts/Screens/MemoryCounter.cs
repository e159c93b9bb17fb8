namespace BelmeZa
{
    /// <summary>
    /// Memory in use by the application.
    /// </summary>
    public class MemoryCounter
    {
        private const float BYTES_PER_MB = 1024f * 1024f;

        /// <summary>
        /// The managed memory allocated, in MB.
        /// </summary>
        public float GetAllocatedMemory()
        {
            return System.GC.GetTotalMemory(false) / BYTES_PER_MB;
        }
    }
}

/*
 * Reports a string's UTF-16 byte size in megabytes; 524,288 characters are 1,048,576 bytes, which
 * is 1 MB.
 */
using System.Text;

namespace Calvelix.Utilities
{
    public static class Dimensions
    {
        public static decimal GetSizeInMegabytes(string content)
        {
            return Encoding.Unicode.GetByteCount(content) / 1024m / 1024m;
        }
    }
}
